using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Image = System.Drawing.Image;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using CommandConstants = GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.CommandConstants;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	/// <summary>
	/// Designer for a custom report item wrapped in a BandedListComponent. It also supplies
	/// validation, a component-update scope for commands, a fixed-size frame and the wizard for the
	/// smart panel.
	/// </summary>
	[ToolboxItem(false)]
	[Guid("4CFF6871-FF22-4a0e-BE20-9C882AFAD2BA")]
	[ToolboxBitmap(typeof(GrapeCity.QuaveRen.Design.Resources.Toolbox.ToolboxResources), "bandedList.bmp")]
	[DisplayName("BandedList")]
	public sealed class BandedListDesigner : CompositeReportItemDesignerBase, IValidateable, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public BandedListDesigner()
		{
			// This runs in the constructor, before Initialize attaches a component. The shadow
			// property set therefore already lacks RepeatWith and holds the hidden band-structure
			// entries from the start.
			AddShadowProxies();
		}

		/// <summary>
		/// Created in Initialize, so it is null on a designer that has not been initialized yet.
		/// </summary>
		FixedSizeGlyph IFixedSizeDesigner.FixedSizeGlyph
		{
			get { return _fixedSizeGlyph; }
		}

		/// <summary>
		/// The resize behaviors read this before and after a resize to work out how far the list
		/// moved, and pass that distance to the fixed-size glyph.
		/// </summary>
		DesignPoint IFixedSizeDesigner.CurrentLocation
		{
			get { return CurrentLocation; }
		}

		#region Fields

		/// <summary>
		/// The Component for this designer.
		/// </summary>
		private BandedListComponent _bandedListComponent;

		/// <summary>
		/// The child items in the component.
		/// </summary>
		private BandInfo[] _bands;

		/// <summary>
		/// The currently selected band.
		/// </summary>
		private BandGlyph _activeBandGlyph;

		/// <summary>
		/// display band glyph
		/// </summary>
		private BandedListGlyph _defaultControlGlyph;

		/// <summary>
		/// Ignore events such as recursive events
		/// </summary>
		private bool _ignoreSizeChanged;

		/// <summary>
		/// Holds the single SelectionGlyph. UpdateAdorners adds it only while the descriptor of the
		/// active band is itself selected.
		/// </summary>
		private Adorner _bandedListAdorner;

		/// <summary>
		/// Glyph 0 is always the BandSelectedTitleGlyph, and it is followed by one BandTitleGlyph
		/// per inactive band. SetActiveBand and CreateNonSelectedBandTitles both rely on that
		/// layout.
		/// </summary>
		private Adorner _bandAdorners;

		private FixedSizeGlyph _fixedSizeGlyph;

		/// <summary>
		/// Marks, that Dispose() is called in this instance.
		/// </summary>
		private bool isDisposed;

		/// <summary>
		/// The page that the next CreateWizard call builds. The group and filter commands set it
		/// just before ShowUI and set it back to HomePage afterwards.
		/// </summary>
		private SmartPanelPage _smartPanelTarget;

		#endregion

		#region Glyphs

		/// <summary>
		/// The wrapper is created in Initialize. Most property accessors below check it for null,
		/// because they can be read before that point.
		/// </summary>
		internal BandedListComponent BandedListComponent
		{
			get { return _bandedListComponent; }
		}

		/// <summary>
		/// Set by the two resize behaviors before a mouse resize. The ComponentSize setter then
		/// skips its proportional band rescale once, because the behavior has already set the
		/// heights, and clears the flag.
		/// </summary>
		private bool GlyphChanged
		{
			get; set;
		}

		/// <summary>
		/// Returns the component of this designer.
		/// </summary>
		public CustomReportItem Component
		{
			get { return base.Component as CustomReportItem; }
		}

		/// <summary>
		/// height should be adjusted when size need to be changed
		/// </summary>
		[Category("Layout")]
		[RefreshProperties(RefreshProperties.All)]
		[ShadowProperty(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription, true)]
		protected override DesignSize ComponentSize
		{
			// The size comes from ComponentWidth and ComponentHeight, so reading it reflects the
			// report item and not the pixel bounds.
			get { return new DesignSize(ComponentWidth, ComponentHeight); }
			// The order matters here: clamp and fit the size, update the fixed size, write the
			// report item, resync the designer, rescale the bands, then notify the component.
			set
			{
				// Clamped to the minimal and maximal size before the band-content checks run.
				value = RestrictToMinMaxSize(value);

				DesignSize newFixedSize;
				// The content check runs only when the list shrinks in either direction. The width
				// is raised to the widest band content, and the height falls back to the current
				// height if any band would end up smaller than its items. The result is converted
				// back to grid units in the width's original unit.
				if (value.Height < ReportItem.Height || value.Width < ReportItem.Width)
				{
					var displaySize = new Size(EnsureNewWidth(ConversionService.ToDisplayWidth(value.Width)), EnsureNewHeight(ConversionService.ToDisplayHeight(value.Height)));
					value = ConversionService.ToGridSize(displaySize, value.Width.OriginalUnit);
				}
				// The fixed-size frame is adjusted against the new size before the report item
				// changes.
				newFixedSize = UpdateFixedSize(new DesignSize(BandedListComponent.FixedWidth, BandedListComponent.FixedHeight), value);

				// Outside an undo the fixed size goes through SetShadowProperty. While an undo is
				// running it is assigned straight to the FixedSize property instead.
				if (!UndoService.UndoInProgress)
				{
					SetShadowProperty("FixedSize", newFixedSize);
				}
				else
				{
					FixedSize = newFixedSize;
				}

				// the change of the size of the container
				ReportItem.Width = value.Width;
				ReportItem.Height = value.Height;

				// The band rescale below compares the band total with the designer Height, so the
				// designer is synchronized from the new report item size first.
				SynchronizeWithComponent();

				// After a mouse resize of the list the band heights were already set by the
				// behavior, so only ordinary size changes scale the bands with recalculate set to
				// true.
				if (!GlyphChanged)
				{
					SynchronizeBandsWithBandedListDesigner(true);
				}
				BandedListComponent.UpdateCustomReportItemAndNotify();
				GlyphChanged = false;

				// Child designers at every depth resync with their report items, because band
				// offsets may have moved them.
				EnsureChildrenSynchronized(ReportItem);
			}
		}

		protected override void OnScaleChanged(object sender, EventArgs e)
		{
			base.OnScaleChanged(sender, e);
			// Zoom changes the pixel offsets of the bands, so the child designers are placed again
			// after the base class handles the new scale.
			UpdateChildDesignerLocations();
		}

		/// <summary>
		/// Scales every band to the requested pixel height with GetProportionalBandHeights and
		/// rejects the height if any band would become shorter than its contents. For example, if a
		/// band needs 0.5in but would scale to 0.4in, the current Bounds.Height is returned
		/// unchanged.
		/// </summary>
		private int EnsureNewHeight(int height)
		{
			Length[] bandHeights = GetProportionalBandHeights(height, true);
			bool valid = true;
			foreach (BandGlyph bandGlyph in ContainerGlyphs)
			{
				// The proportional array is built in GetBands order, so GetBandIndex gives the
				// matching slot for each glyph's band.
				if (bandGlyph.MinimalSize.Height > bandHeights[GetBandIndex(bandGlyph.Band)])
				{
					valid = false;
					break;
				}
			}
			return valid ? height : Bounds.Height;
		}

		/// <summary>
		/// Returns the larger of the requested width and the widest band content in pixels. For
		/// bands needing 120 and 200 pixels, a request of 150 gives 200.
		/// </summary>
		private int EnsureNewWidth(int width)
		{
			int minWidth = 0;
			foreach (BandGlyph bandGlyph in ContainerGlyphs)
			{
				minWidth = Math.Max(minWidth, ConversionService.ToDisplayWidth(bandGlyph.MinimalSize.Width));
			}
			return Math.Max(minWidth, width);
		}

		/// <summary>
		/// Gets the default ControlGlyph for this designer
		/// </summary>
		public override GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Glyph ControlGlyph
		{
			get
			{
				// The first read creates the body glyph, and with it the container glyphs and band
				// records, through EnsureGlyphsInitialized.
				if (_defaultControlGlyph == null)
				{
					EnsureGlyphsInitialized();
				}
				return _defaultControlGlyph;
			}
		}

		internal override int DefaultGlyphIndex
		{
			get
			{
				// With no active band the base index is used. Otherwise the result is the active
				// band's position in GetBands order.
				return _activeBandGlyph == null ? base.DefaultGlyphIndex : GetBandIndex(_activeBandGlyph.Band);
			}

			set
			{
				// An index outside the band list gives a null band. No glyph matches a null band,
				// so the active band is cleared.
				Band activeBand = GetBand(value);
				_activeBandGlyph = ContainerGlyphs.Cast<BandGlyph>().FirstOrDefault(glyph => glyph.Band == activeBand);
			}
		}

		/// <summary>
		/// Adds the specified report item to this container.
		/// </summary>
		/// <param name="reportItemType">Type of the report item.</param>
		/// <param name="location">The location.</param>
		/// <param name="size">The size.</param>
		/// <returns>Added <see cref="ReportItem"/> or null if invalid type was specified.</returns>
		public override ReportItem Add(Type reportItemType, DesignPoint location, DesignSize size)
		{
			// The ComponentUpdate scope wraps the base add, so adding the item and any later band
			// changes happen under a single component update.
			using (new ComponentUpdate(Component))
			{
				return base.Add(reportItemType, location, size);
			}
		}

		public override CompositionCapabilities CanAccept(Point point, object data)
		{
			// This only narrows what the base class already accepts. If the base refuses, the
			// method goes straight to false.
			if (base.CanAccept(point, data))
			{
				DataObjectNavigator dataObjectNavigator = data as DataObjectNavigator;
				if (dataObjectNavigator != null)
				{
					// Report data (fields, datasets) is always allowed at this point, whatever its
					// size.
					if (dataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
						return new CompositionCapabilities(true);

					GlyphCollection glyphs = dataObjectNavigator.GetObject() as GlyphCollection;
					if (glyphs == null)
						return new CompositionCapabilities(true);

					// Only a drag of exactly one glyph with a component gets the size check. Other
					// glyph payloads are allowed.
					if (glyphs.Count > 1 || glyphs[0] == null || glyphs[0].Component == null)
						return new CompositionCapabilities(true);

					ReportItem item = glyphs[0].Component as ReportItem;
					ReportItemDesigner itemDesigner = GetDesignerHost().GetDesigner(item) as ReportItemDesigner;
					// A single dragged item fits if its designer size is within MaximalSize in
					// both directions. An item without a ReportItemDesigner reaches the final
					// false.
					if (itemDesigner != null)
						return new CompositionCapabilities(itemDesigner.ComponentWidth <= MaximalSize.Width
						                                   && itemDesigner.ComponentHeight <= MaximalSize.Height);
				}
			}
			return new CompositionCapabilities(false);
		}

		private bool CanAccept(Type type)
		{
			// Only the TableOfContents type is refused by type. Every other item type passes this
			// check.
			return type != typeof (TableOfContents);
		}

		private bool CanAccept(PageReportItem item)
		{
			// Library items are checked against the hosting PageReport. Without that service they
			// are refused.
			PageReport report = GetService(typeof(PageReport)) as PageReport;
			if (report == null)
				return new CompositionCapabilities(false);

			// A library item that is not remote is refused when the report is a server report.
			if (!item.IsRemote && report.Report.IsServerReport())
				return new CompositionCapabilities(false);

			// Library items carry the type as a name, so TableOfContents is compared by its simple
			// type name.
			return new CompositionCapabilities(item.Type != typeof(TableOfContents).Name);
		}

		public bool CanAccept(ReportItem reportItem)
		{
			// reportItem is used below to look up its designer, so a null value is not reached
			// here. An item without a designer is refused, as its size cannot be compared.
			var hosts = _bandedListComponent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var itemDesigner = hosts.GetDesigner(reportItem) as ReportItemDesigner;
			if (reportItem == null || !CanAccept(reportItem.GetType()) || itemDesigner == null || !CanAccept(itemDesigner.GetType()))
				return false;

			// For containers, every inner item must pass the same check, recursing to any depth.
			// One refused inner item refuses the whole container.
			var rdlContainer = reportItem as IRdlContainer;
			if (rdlContainer != null)
			{
				foreach (ReportItem innertItem in rdlContainer.ReportItems)
				{
					if (!CanAccept(innertItem))
						return false;
				}
			}

			// The item's size is clamped to this list's MaximalSize and accepted only if clamping
			// left it unchanged. For example, an item 5in wide against a 4in maximum clamps to
			// 4in, which is less than 5in, so it is refused.
			var size = new DesignSize(itemDesigner.ComponentWidth, itemDesigner.ComponentHeight);
			BandedListDesigner innerLis = hosts.GetDesigner(Component) as BandedListDesigner;
			if (innerLis != null)
			{
				var maxSize = innerLis.MaximalSize;
				var componentMaxSize = new DesignSize(maxSize.Width, maxSize.Height);
				size = Utils.RestrictAtMaxSize(size, componentMaxSize);
			}
			
			return size.Width >= itemDesigner.ComponentWidth && size.Height >= itemDesigner.ComponentHeight;
		}

		/// <summary>
		/// Checks to see whether this designer can accept the specified data.
		/// </summary>
		/// <param name="data">Data to check</param>
		/// <returns>A CompositionCapabilities object detailing what the designer
		/// can accept.</returns>
		public override CompositionCapabilities CanAccept(object data)
		{
			// Checks run by payload kind: a type, a library item, a report item, then a data
			// navigator. Anything not refused here falls through to the base check.
			if (data != null)
			{
				if (data is Type)
				{
					return new CompositionCapabilities(CanAccept(data as Type));
				}
				if (data is PageReportItem)
				{
					return new CompositionCapabilities(CanAccept(data as PageReportItem));
				}
				if (data is ReportItem)
				{
					return new CompositionCapabilities(CanAccept(data as ReportItem));
				}
				DataObjectNavigator dataObjectNavigator = data as DataObjectNavigator;
				if( dataObjectNavigator != null ) 
				{
					if (dataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
					{
						// A library item arrives serialized inside the navigator and is checked
						// like a directly passed PageReportItem.
						PageReportItem serializedPageReportItem = (PageReportItem)dataObjectNavigator.SerializedData;
						return new CompositionCapabilities(CanAccept(serializedPageReportItem));
					}
					if (dataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
						return new CompositionCapabilities(true);
					// A toolbox item is refused by type before any dragged glyphs are checked.
					if (dataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem
						&& !CanAccept(dataObjectNavigator.ObjectType)) 
						return new CompositionCapabilities(false);
					GlyphCollection glyphs = dataObjectNavigator.GetObject() as GlyphCollection;
					// A dragged glyph collection is refused if any glyph's component fails the
					// report-item check, for example a container holding a table of contents.
					if ((glyphs != null) && glyphs.Count > 0 && glyphs.OfType<Glyph>().Any(g => g.Component != null && !CanAccept(g.Component)))
					{
						return new CompositionCapabilities(false);
					}
				}
			}

			return base.CanAccept(data);
		}

		public override bool Delete(ReportItem item)
		{
			// The default glyph is switched to the band that holds the item so that the base
			// delete works against that band, and the previous index is restored afterwards. If no
			// band holds the item, the index stays as it was.
			int index = DefaultGlyphIndex;
			foreach (BandGlyph bandGlyph in ContainerGlyphs.Cast<BandGlyph>())
			{
				if (bandGlyph.Container.Contains(item))
				{
					DefaultGlyphIndex = GetBandIndex(bandGlyph.Band);
					break;
				}
			}

			bool result = base.Delete(item);

			DefaultGlyphIndex = index;

			return result;
		}

		public override bool Contains(ReportItemDesigner itemDesigner)
		{
			// While a band is active, only items in that band count as contained. This narrows the
			// ValidateBounds trigger in OnComponentChanged to the active band.
			if (_activeBandGlyph != null)
				return _activeBandGlyph.Band.ReportItems.Contains(itemDesigner.ReportItem);

			return base.Contains(itemDesigner);
		}

		/// <summary>
		/// copies properties of the fromItem to this report item
		/// </summary>
		/// <param name="fromItem">the report component to copy from</param>
		public override void CopyReportItemProperties(ReportItem fromItem)
		{
			// Copies the custom item data from another custom report item. Any other item type, or
			// a missing component, leaves everything unchanged.
			CustomReportItem fromCri = fromItem as CustomReportItem;
			if (Component == null || fromCri == null)
				return;

			Component.Type = fromCri.Type;
			Component.AltReportItem = fromCri.AltReportItem;
			Component.Custom = fromCri.Custom;
			Component.CustomData = fromCri.CustomData;
			// Custom properties are appended to the existing ones rather than replacing them.
			Component.CustomProperties.AddRange(fromCri.CustomProperties);
			Component.InnerXml = fromCri.InnerXml;
		}

		internal override bool IsTransparent
		{
			get { return IsTransparentItem(); }
		}

		internal override bool IsTransparentParent
		{
			get { return IsParentsTransparent(); }
		}

		protected internal override bool IsItemOverlapped(ReportItem reportItem)
		{
			// The first loop sets gmp to minus the height of every band above the item's band. The
			// second loop then shifts each band's items into that band's coordinates. For example,
			// with bands of 1440 and 2880 twips and the item in the second band, the first band's
			// items are compared at an offset of -1440 and the second band's at 0.
			if (reportItem == null) return false;

			float gmp = 0;
			foreach (var bandinfo in _bands)
			{
				var band = bandinfo.BandDescriptor.Band;
				if (band.ReportItems.Contains(reportItem)) break;
				gmp -= band.Height.ToTwips();
			}

			foreach (var bandinfo in _bands)
			{
				foreach (ReportItem ri in bandinfo.BandDescriptor.Band.ReportItems)
				{
					if (AreItemsOverlapped(ri, reportItem, new PointF(0, gmp))) return true;
				}
				gmp += bandinfo.BandDescriptor.Band.Height.ToTwips();
			}
			return false;
		}


		/// <summary>
		/// Width is the widest band content and height is the sum of every band's content height.
		/// Minimal heights of 0.25, 0.5 and 0.25in with widths of 2, 3 and 1in give a minimal size
		/// of 3in by 1in.
		/// </summary>
		protected internal override DesignSize MinimalSize
		{
			get
			{ 
				Length zeroLength = DesignerCultureService.ZeroLength;
				return ContainerGlyphs.Cast<BandGlyph>().Aggregate(new DesignSize(zeroLength, zeroLength),
					(size, glyph) =>
						{
							var width = size.Width;
							var height = size.Height;
							var minimalSize = glyph.MinimalSize;
							if (width < minimalSize.Width)
								width = minimalSize.Width;
							height += minimalSize.Height;

							return new DesignSize(width, height);
						});
			}
		}

		protected override void FixLocationAndSize(ReportItem newItem)
		{
			// With an active band, the height limit becomes what that band may grow to:
			// MaximalSize.Height minus ComponentHeight plus the band height. A 10in maximum, a 3in
			// list and a 1in band give 8in.
			DesignSize maximalSize = MaximalSize;
			if (ActiveBand != null)
				maximalSize = new DesignSize(maximalSize.Width, maximalSize.Height - ComponentHeight + ActiveBand.Band.Height);

			// An item past the limit is pushed left or up until it fits, but never past zero. An
			// item wider than the limit ends at 0.
			if (newItem.Left + newItem.Width > maximalSize.Width)
			{
				var unlocatedLeft = (maximalSize.Width - newItem.Width);
				newItem.Left = (unlocatedLeft < Length.Zero) ? DesignerCultureService.ZeroLength : unlocatedLeft;
			}
			if (newItem.Top + newItem.Height > maximalSize.Height)
			{
				var unlocatedTop = (maximalSize.Height - newItem.Height);
				newItem.Top = (unlocatedTop < Length.Zero) ? DesignerCultureService.ZeroLength : unlocatedTop;
			}
		}

		/// <summary>
		/// Returns the base offset plus the heights in twips of every band above the given band. A
		/// band that is not in the list gets the sum of all the bands.
		/// </summary>
		private SizeF GetReportOffsetForBand(Band band)
		{
			var offset = GetReportOffsetForChild(null);
			offset.Height += _bands.Select(info => info.BandDescriptor.Band).TakeWhile(b => !ReferenceEquals(b, band)).Aggregate(0.0f,(acc,b) => acc + b.Height.ToTwips());
			return offset;
		}

		internal override SizeF GetReportOffsetForChild(ReportComponent child)
		{
			// For a child item, the heights of the bands above its band are added to the base
			// offset. If no band holds the child, every band's height is added.
			SizeF reportOffset = base.GetReportOffsetForChild(child);

			var childItem = child as ReportItem;
			if (childItem == null)
				return reportOffset;

			Band childItemBand = null;
			float gmp = 0;
			// Records whose descriptor has not been created yet are skipped.
			foreach (BandDescriptor bandDescriptor in _bands.Select(info => info.BandDescriptor).Where(d => d != null))
			{
				childItemBand = bandDescriptor.Band;
				if (childItemBand.ReportItems.Contains(childItem)) break;
				gmp += childItemBand.Height.ToTwips();
			}

			if (childItemBand != null)
				reportOffset.Height += gmp;

			return reportOffset;
		}

		/// <summary>
		/// Sets the specified glyph to the active glyph.
		/// </summary>
		/// <param name="glyph">Band glyph to make active.</param>
		private void SetActiveBand(BandGlyph glyph, bool invalidate)
		{
			// The title glyphs are rebuilt only when the active band really changes. A change
			// always forces a repaint, even when the caller passed invalidate as false.
			if (_activeBandGlyph != glyph)
			{
				_activeBandGlyph = glyph;

				if (_bandAdorners != null && _bandAdorners.Glyphs.Count >= 1)
				{
					((BandSelectedTitleGlyph)_bandAdorners.Glyphs[0]).SetSelectedBandGlyph(glyph);
					CreateNonSelectedBandTitles();
				}
				invalidate = true;
			}
			if (invalidate)
				BehaviorService.Invalidate();
		}

		/// <summary>
		/// Keeps glyph 0, the selected-band title, and rebuilds one dimmed title per inactive band.
		/// Five bands with one active give five glyphs in total.
		/// </summary>
		private void CreateNonSelectedBandTitles()
		{
			if (_bandAdorners == null)
				return;
			while (_bandAdorners.Glyphs.Count > 1)
				_bandAdorners.Glyphs.RemoveAt(1);
			foreach (Glyph glyph in ContainerGlyphs)
			{
				BandGlyph bandGlyph = glyph as BandGlyph;
				if (bandGlyph != null && !IsActiveBand(bandGlyph))
				{
					BandTitleGlyph titleGlyph = new BandTitleGlyph(this, bandGlyph);
					_bandAdorners.Glyphs.Add(titleGlyph);
				}
			}
		}

		private void StartDragOver()
		{
			// While something is dragged over a band, the band titles are shown so that the user
			// can see which band will receive the drop.
			AddBandAdorners();
		}

		private void EndDragOver()
		{
			RemoveBandAdorners(true);
		}

		private BandGlyph ActiveBand
		{
			get { return _activeBandGlyph; }
		}

		/// <summary>
		/// Returns the first band whose vertical span contains both the top and the bottom of the
		/// glyph. The horizontal position is ignored, and a glyph crossing a band boundary gets
		/// null.
		/// </summary>
		internal Glyph GetParentBandGlyph(Glyph glyph)
		{
			int bottom = glyph.Bounds.Location.Y + glyph.Bounds.Height;
			foreach (Glyph containerGlyph in ContainerGlyphs)
			{
				if (containerGlyph.Bounds.Location.Y <= glyph.Bounds.Location.Y)
					if (containerGlyph.Bounds.Location.Y + containerGlyph.Bounds.Height >= bottom)
						return containerGlyph;
			}
			return null;
		}

		internal bool IsDetailBandActive()
		{
			// The detail test decides whether dropped or selected fields are wrapped in an
			// aggregate.
			return ActiveBand.Band is DetailBand;
		}

		private bool IsActiveBand(BandGlyph glyph)
		{
			return glyph == _activeBandGlyph;
		}

		private bool IsGroupBand(BandGlyph glyph)
		{
			return FindGroup(glyph) != null;
		}

		private Group FindGroup(BandGlyph glyph)
		{
			// Matches the band against each group's header and footer. The list header, detail and
			// footer, or a null glyph, give null.
			if (glyph != null)
			{
				foreach (Group group in _bandedListComponent.Groups)
				{
					if (group.Header == glyph.Band || group.Footer == glyph.Band)
						return group;
				}
			}

			return null;
		}

		/// <summary>
		/// Destroys the bands.
		/// </summary>
		private void DestroyBands()
		{
			// The descriptor components are destroyed through the designer host. The records are
			// cleared even when no host is available.
			if (_bands != null)
			{
				IDesignerHost designerHost = GetDesignerHost();
				if (designerHost != null)
				{
					foreach (BandInfo bandinfo in _bands)
					{
						designerHost.DestroyComponent(bandinfo.BandDescriptor);
					}
				}

				_bands = null;
			}
		}

		/// <summary>
		/// Rebuild the designer.  Destroy existing bands and correctly recreate them.
		/// </summary>
		private void RebuildDesigner()
		{
			// DestroyBands sets the records to null, so the synchronization call that follows
			// always rebuilds the bands from the component before the children are resynced.
			DestroyBands();
			SynchronizeBandedListWithBands(false, false);
			EnsureChildrenSynchronized(ReportItem);
		}

		/// <summary>
		/// Gets the number of bands.
		/// </summary>
		private int GetNumberOfBands()
		{
			// The bands are counted again on each call, so the count follows any group or band
			// just created or destroyed.
			return GetBands().Count();
		}

		/// <summary>
		/// Create the necessary bands and create the associated band descriptors based
		/// on a report component.  If a current set of bands exists then it is first discarded.
		/// </summary>
		private void CreateBands()
		{
			// Any previous records are destroyed, and the glyphs are rebuilt before the records
			// because the record array is sized from the same band enumeration.
			if (_bands != null)
				DestroyBands();

			CreateContainerGlyphs();

			// The slots are filled in GetBands order. For example, a header, two groups each with
			// a header and footer, the detail and a footer give 7 slots: the list header, G1
			// header, G2 header, detail, G2 footer, G1 footer and list footer.
			_bands = new BandInfo[GetNumberOfBands()];
			int bandIndex = 0;

			IDesignerHost host = GetDesignerHost();
			if (_bandedListComponent.Header != null)
			{
				CreateBandDescriptor(host, _bandedListComponent.Header.Name, bandIndex, _bandedListComponent.Header);
				++bandIndex;
			}

			if (_bandedListComponent.Groups != null)
			{
				foreach (Group group in _bandedListComponent.Groups)
				{
					if (group.Header != null)
					{
						CreateBandDescriptor(host, group.Header.Name, bandIndex, group.Header);
						++bandIndex;
					}
				}
			}

			if (_bandedListComponent.Detail != null)
			{
				CreateBandDescriptor(host, _bandedListComponent.Detail.Name, bandIndex, _bandedListComponent.Detail);
				++bandIndex;
			}

			if (_bandedListComponent.Groups != null)
			{
				// Group footers run from the last group to the first, so the innermost group's
				// footer sits nearest the detail band.
				for (int i = _bandedListComponent.Groups.Count - 1; i >= 0; i--)
				{
					Group group = _bandedListComponent.Groups[i];
					if (group.Footer != null)
					{
						CreateBandDescriptor(host, group.Footer.Name, bandIndex, group.Footer);
						++bandIndex;
					}
				}
			}

			if (_bandedListComponent.Footer != null)
			{
				CreateBandDescriptor(host, _bandedListComponent.Footer.Name, bandIndex, _bandedListComponent.Footer);
			}

			// Heights are read from the bands first, then turned into pixel offsets, and only then
			// are the child designers placed.
			CalculateBandHeights();
			CalculateVerticalOffsets();
			UpdateChildDesignerLocations();
		}

		private void CreateBandDescriptor(IDesignerHost host, string name, int bandIndex, Band band)
		{
			// Each band gets its own descriptor component, created by the host under the band's
			// name. The selection, title glyphs and property editing all work through that
			// descriptor.
			BandDescriptor descriptor = (BandDescriptor)host.CreateComponent(typeof(BandDescriptor), name);
			descriptor.Initialize(this, band);
            // For reports where Utils.IsFplReport is true, the page-break settings are removed
            // from the band's shadow properties, so they are not offered there.
            if(Utils.IsFplReport(Component))
            {
                descriptor.ShadowProperties.Remove("PageBreakAtStart");
                descriptor.ShadowProperties.Remove("PageBreakAtEnd");
            }
			_bands[bandIndex].BandDescriptor = descriptor;
		}

		private BandDescriptor GetBandDescriptor(Band band)
		{
			// Returns null before the records exist, or for a band that is not in the current set,
			// for example one that was just removed.
			if (_bands == null)
				return null;

			int index = GetBandIndex(band);
			if (index < 0 || index >= _bands.Length)
				return null;
			return _bands[index].BandDescriptor;
		}

		public override void InitializeComponentDefaults()
		{
			try
			{
				// The flag stops the band synchronization methods and the wrapper refresh in
				// OnComponentChanged from acting while the default bands are created.
				_ignoreSizeChanged = true;

				// With a known size the list starts with a header, detail and footer at 25%, 50%
				// and 25% of the height. A 2in list gets bands of 0.5in, 1in and 0.5in.
				if (ComponentWidth != DesignerCultureService.ZeroLength)
				{
					_bandedListComponent.CreateHeader(Length.FromTwips(
											ComponentHeight.ToTwips() * 0.25f, ComponentHeight.OriginalUnit));
					_bandedListComponent.CreateDetail(Length.FromTwips(
											ComponentHeight.ToTwips() * 0.5f, ComponentHeight.OriginalUnit));
					_bandedListComponent.CreateFooter(Length.FromTwips(
											ComponentHeight.ToTwips() * 0.25f, ComponentHeight.OriginalUnit));
				}
				else
				{
					_bandedListComponent.CreateHeader();
					_bandedListComponent.CreateDetail();
					_bandedListComponent.CreateFooter();
				}
				_bandedListComponent.UpdateCustomReportItemAndNotify();
			}
			finally
			{
				_ignoreSizeChanged = false;
			}

			// The band records are built only after the flag is cleared, so CreateBands does its
			// full height and offset calculation.
			CreateBands();
		}

		private Band GetBand(int index)
		{
			// Returns null when the index is beyond the last band.
			return GetBands().ElementAtOrDefault(index);
		}

		private IEnumerable<Band> GetBands()
		{
			// This is the canonical band order. CreateContainerGlyphs, CreateBands,
			// CalculateBandHeights and GetProportionalBandHeights repeat it, and the indexes only
			// line up if all of them match.
			if (_bandedListComponent.Header != null)
				yield return _bandedListComponent.Header;

			if (_bandedListComponent.Groups != null)
				foreach (Group group in _bandedListComponent.Groups)
				{
					if (group.Header != null)
						yield return group.Header;
				}

			if (_bandedListComponent.Detail != null)
				yield return _bandedListComponent.Detail;

			if (_bandedListComponent.Groups != null)
				for (int i = _bandedListComponent.Groups.Count - 1; i >= 0; i--)
				{
					Group group = _bandedListComponent.Groups[i];
					if (group.Footer != null)
						yield return group.Footer;
				}

			if (_bandedListComponent.Footer != null)
				yield return _bandedListComponent.Footer;
		}

		private int GetBandIndex(Band band)
		{
			// Callers compare the result with 0 and with the record count before using it as an
			// index.
			return GrapeCity.QuaveRen.FunctionalExtensions.IndexOf(GetBands(), band);
		}

		internal int GetBandVerticalOffset(Band band)
		{
			// The pixel offset of the band from the top of the list. A band that is not in the
			// records gets 0.
			if (_bands != null)
			{
				int bandIndex = GetBandIndex(band);
				if (bandIndex >= 0 && bandIndex < _bands.Length)
					return _bands[bandIndex].VerticalOffset;
			}
			return 0;
		}

		/// <summary>
		/// The height in pixels from the stored record, not from the band model. A band that is not
		/// in the records gets 0.
		/// </summary>
		private int GetBandHeight(Band band)
		{
			if (_bands != null)
			{
				int bandIndex = GetBandIndex(band);
				if (bandIndex >= 0 && bandIndex < _bands.Length)
					return ConversionService.ToDisplayHeight(_bands[bandIndex].Height);
			}
			return 0;
		}

		private void UpdateBandedList(bool fromDesigner)
        {
			if (_ignoreSizeChanged)
				return;

			_ignoreSizeChanged = true;
			try
			{
				if (_bands == null || _bands.Length != GetNumberOfBands())
					CreateBands();

				Length noChange = DesignerCultureService.ZeroLength;
				Length desiredHeight = noChange;
				if (fromDesigner)
					desiredHeight = GetTotalBandDescriptorHeight();
				if (desiredHeight == noChange)
					desiredHeight = ReportItem.Height;

				if (ConversionService.ToDisplayHeight(desiredHeight) != Height)
				{
					Length[] heights = GetProportionalBandHeights(Height, fromDesigner);
					for (int i = 0; i < heights.Length; i++)
					{
						_bands[i].Height = heights[i];
					}
					CalculateVerticalOffsets();
				}

				if (!fromDesigner || (ControlGlyph != null && ControlGlyph.Behavior != null && !ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph)))
				{
					ApplyBandHeights();
					CalculateVerticalOffsets();
				}
			}
			finally
			{
				_ignoreSizeChanged = false;
			}
		}

		private Length[] GetProportionalBandHeights(int designerHeight, bool fromDesigner)
		{
			// Each height comes from ConversionService.CalculateHeight, given the list's height,
			// the target height in pixels and the band's own height. The array is in GetBands
			// order.
			Length[] heights = new Length[GetNumberOfBands()];
			int index = 0;
			if (_bandedListComponent.Header != null)
				heights[index++] = ConversionService.CalculateHeight(ReportItem.Height, designerHeight, _bandedListComponent.Header.Height, fromDesigner);

			if (_bandedListComponent.Groups != null)
				foreach (Group group in _bandedListComponent.Groups)
				{
					if (group.Header != null)
						heights[index++] = ConversionService.CalculateHeight(ReportItem.Height, designerHeight, group.Header.Height, fromDesigner);
				}

			if (_bandedListComponent.Detail != null)
				heights[index++] = ConversionService.CalculateHeight(ReportItem.Height, designerHeight, _bandedListComponent.Detail.Height, fromDesigner);

			if (_bandedListComponent.Groups != null)
				for (int i = _bandedListComponent.Groups.Count - 1; i >= 0; i--)
				{
					Group group = _bandedListComponent.Groups[i];
					if (group.Footer != null)
						heights[index++] = ConversionService.CalculateHeight(ReportItem.Height, designerHeight, group.Footer.Height, fromDesigner);
				}

			if (_bandedListComponent.Footer != null)
				heights[index] = ConversionService.CalculateHeight(ReportItem.Height, designerHeight, _bandedListComponent.Footer.Height, fromDesigner);

			return heights;
		}

		private void SynchronizeBandsWithBandedListDesigner(bool recalculate)
		{
			// Designer to bands: the list's pixel height is spread over the band records. The flag
			// stops the bands-to-designer path from running at the same time.
			if (_ignoreSizeChanged)
				return;

			_ignoreSizeChanged = true;
			try
			{
				// A change in the number of bands, for example after a group is added, rebuilds
				// the records first.
				if (_bands == null || _bands.Length != GetNumberOfBands())
					CreateBands();

				Length totalHeight = GetTotalBandDescriptorHeight();
				// The bands are rescaled only if the caller asked for it and the band total in
				// pixels differs from the designer height. Otherwise only the offsets and
				// descriptors are refreshed.
				if (ConversionService.ToDisplayHeight(totalHeight) != Height && recalculate)
				{
					for (int i = 0; i < _bands.Length; i++)
						_bands[i].Height = ConversionService.CalculateHeight(totalHeight, Height,
							_bands[i].BandDescriptor.Band.Height, true);
				}

				CalculateVerticalOffsets();
				ApplyBandHeights();
			}
			finally
			{
				_ignoreSizeChanged = false;
			}

			// The refresh and repaint happen after the flag is released, so change events raised
			// by them are handled normally.
			Refresh();
			BehaviorService.Invalidate();
		}

		private Length GetTotalBandDescriptorHeight()
		{
			// Sums the descriptor heights, not the band model heights. Both synchronization paths
			// compare this total with the designer height.
			Length height = DesignerCultureService.ZeroLength;
			foreach (BandInfo band in _bands)
				height += band.BandDescriptor.Height;
			return height;
		}

		internal void SynchronizeBandedListWithBands(bool syncWithComponent, bool setComponentSize)
		{
			// Bands to designer: the designer height follows the sum of the band heights. Callers
			// pass setComponentSize to also resize the report item, and syncWithComponent to write
			// the change to the component.
			if (_ignoreSizeChanged)
				return;

			_ignoreSizeChanged = true;

			Length originalHeightReportItem = ComponentHeight;
			int originalHeightDesigner = Height;

			// A band shorter in pixels than its items is raised to the content height before any
			// totals are taken.
			foreach (BandGlyph bandGlyph in ContainerGlyphs)
			{
				if (ConversionService.ToDisplayHeight(bandGlyph.Band.Height) < ConversionService.ToDisplayHeight(bandGlyph.MinimalSize.Height))
					bandGlyph.Band.SetHeight(bandGlyph.MinimalSize.Height);
			}

			try
			{
				if (_bands == null || _bands.Length != GetNumberOfBands())
					CreateBands();

				CalculateBandHeights();
				CalculateVerticalOffsets();

				Length totalHeight = GetTotalBandDescriptorHeight();
				int displayHeight = ConversionService.ToDisplayHeight(totalHeight);
				// The pixel height changes only when the rounded total differs. The report item
				// size changes only on request.
				if (displayHeight != Height)
				{
					Height = displayHeight;
					if (setComponentSize)
						SetBounds(ComponentLocation, new DesignSize(ComponentWidth, totalHeight));
				}

				if (syncWithComponent)
					BandedListComponent.UpdateCustomReportItemAndNotify();
			}
			finally
			{
				_ignoreSizeChanged = false;
			}

			// If the list's glyph cannot be moved, the previous designer and report item heights
			// are put back.
			if (!ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
			{
				Height = originalHeightDesigner;
				ReportItem.Height = originalHeightReportItem;
			}

			Refresh();
			BehaviorService.Invalidate();
		}

		/// <summary>
		/// Initializes designer after component is attached
		/// </summary>
		/// <param name="component">component to which this designer is attached</param>
		public override void Initialize(IComponent component)
		{
			// The order is: base setup, the wrapper, the dataset-parameter properties, the action
			// list, the glyphs and band records, the adorners, the fixed-size glyph, and last the
			// events.
			base.Initialize(component);
			AccessibleName = component.Site.Name;

			_bandedListComponent = new BandedListComponent(component as CustomReportItem);
			var datasetDesigner = new BandedListDatasetParametersDesigner(_bandedListComponent);

			// Properties of a BandedListDatasetParametersDesigner over the same wrapper are taken
			// into this designer's property set.
			GrabProperties(datasetDesigner);

			ActionLists.Add(new BandedListActionList(this));

			// design time
			EnsureGlyphsInitialized();

			//creating adorners.
			_bandedListAdorner = new Adorner(BehaviorService);
			_bandedListAdorner.Glyphs.Add(new SelectionGlyph(this));

			// The title adorner gets its selected-band glyph first, so it sits at index 0 before
			// the inactive-band titles are added.
			_bandAdorners = new Adorner(BehaviorService);
			_bandAdorners.Glyphs.Add(new BandSelectedTitleGlyph(this));
			CreateNonSelectedBandTitles();

			_fixedSizeGlyph = new FixedSizeGlyph(BehaviorService, this, FixedSizeGlyphBehavior.AdjustWidthAndHeight);
			// Events are attached last, so selection changes are only handled once the adorners
			// exist.
			AttachEvents();
		}

		private void AddBandedListAdorner()
		{
			if (!BehaviorService.Adorners.Contains(_bandedListAdorner))
			{
				// Inserted at the front of the adorner list, and repainted only when it was not
				// already present.
				BehaviorService.Adorners.Insert(0, _bandedListAdorner);
				InvalidateBands();
			}
		}

		private void RemoveBandedListAdorner(bool invalidate)
		{
			if (BehaviorService.Adorners.Contains(_bandedListAdorner))
			{
				BehaviorService.Adorners.Remove(_bandedListAdorner);
				// Dispose passes false so that no repaint happens while the designer is being torn
				// down.
				if(invalidate)
					InvalidateBands();
			}
		}

		private void AddBandAdorners()
		{
			if (!BehaviorService.Adorners.Contains(_bandAdorners))
			{
				BehaviorService.Adorners.Insert(0, _bandAdorners);
				InvalidateBands();
			}
		}

		private void RemoveBandAdorners(bool invalidate)
		{
			if (BehaviorService.Adorners.Contains(_bandAdorners))
			{
				BehaviorService.Adorners.Remove(_bandAdorners);
				if (invalidate)
					InvalidateBands();
			}
		}

		private void InvalidateBands()
		{
			// Nothing is repainted while an undo runs. Selection handling is skipped during undo
			// as well.
			if (UndoService.UndoInProgress)
				return;

			// The repaint area covers the list's bounds, extended upward by the height of the
			// selected-band title and widened by the thin selection frame. Update then paints it
			// at once.
			Rectangle controlBounds = ControlGlyph.Bounds;
			int titleHeight = ConversionService.ToDisplayHeight(BandSelectedTitleGlyph.TitleHeightLength);
			controlBounds.Y -= titleHeight;
			controlBounds.Height += titleHeight;
			controlBounds.Inflate(ControlBodyGlyph.ThinSelectionFrameSize);

			BehaviorService.Invalidate(controlBounds);
			BehaviorService.Update();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Inside a grid cell the report item takes the cell's size, and only then are the
			// bands scaled.
			if (IsParentGrid)
			{
				Length width, height;
				GetParentCellSize(out width, out height);

				ReportItem.Width = width;
				ReportItem.Height = height;

				SynchronizeWithComponent();
			}

			// Every size change scales the band records to the new designer height.
			SynchronizeBandsWithBandedListDesigner(true);
		}

		static BandedListDesigner()
		{
			// Registers the default banded list size with the culture service, when one is
			// present, as the preferred size for new lists.
			var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			if (cultureService != null)
			{
				cultureService.AddPreferableComponentSize(typeof(BandedListDesigner),
				                                          new DesignSize(cultureService.BandedListDefaultWidth,
				                                                         cultureService.BandedListDefaultHeight));
			}
		}

		public override void ValidateBounds()
		{
			// The bounds start undefined, so the first band seeds the minimum and maximum values.
			Length minLeft = new Length();
			Length minTop = new Length();
			Length maxRight = new Length();
			Length maxBottom = new Length();

			foreach (ContainerGlyph glyph in ContainerGlyphs)
			{
				DesignPoint location;
				DesignSize size;
				glyph.Container.GetMinimalBounds(out location, out size);
				// A band whose items reach below its height grows to the items' bottom, and the
				// list is resynchronized including its report item size.
				if (glyph is BandGlyph && ((BandGlyph)glyph).Band.Height < location.Top + size.Height)
				{
					BandDescriptor desriptor = GetBandDescriptor((((BandGlyph)glyph).Band));
					if (desriptor != null)
					{
						desriptor.SetHeight(location.Top + size.Height);
					}
					SynchronizeBandedListWithBands(true, true);
				}
				// The content location is moved from band coordinates to list coordinates by
				// adding the glyph's offset, rounded to the unit of the location.
				var xy = GetGlyphOffset(glyph);
				location = new DesignPoint(location.Left + ConversionService.XToRoundedDesignLength(xy.X, location.Left.OriginalUnit), location.Top + ConversionService.YToRoundedDesignLength(xy.Y, location.Top.OriginalUnit));


				if (minLeft.IsUndefined || minLeft > location.Left)
					minLeft = location.Left;
				if (minTop.IsUndefined || minTop > location.Top)
					minTop = location.Top;
				if (maxRight.IsUndefined || location.Left + size.Width > maxRight)
					maxRight = location.Left + size.Width;
				if (maxBottom.IsUndefined || location.Top + size.Height > maxBottom)
					maxBottom = location.Top + size.Height;
			}

			// The union of all band contents becomes the requested bounds. SetBounds only ever
			// grows the list.
			var rlocation = new DesignPoint(minLeft, minTop);
			var rsize = new DesignSize(Length.FromTwips((maxRight - minLeft).ToTwips(), minLeft.OriginalUnit), Length.FromTwips((maxBottom - minTop).ToTwips(), minTop.OriginalUnit));
			SetBounds(rlocation, rsize);
		}

		public override void SetBounds(DesignPoint location, DesignSize size)
		{
			// Location is ignored, and each dimension keeps the larger of the current and the
			// requested value. A 3x2in list asked for 2x4in becomes 3x4in.
			var height = ComponentHeight < size.Height ? size.Height : ComponentHeight;
			var width = ComponentWidth < size.Width ? size.Width : ComponentWidth;
			var componentSize = new DesignSize(width, height);
			if (ComponentHeight < size.Height || ComponentWidth < size.Width)
				SetShadowProperty("ComponentSize", componentSize);

			if (ReportItem.Parent != null)
			{
				// The parent designer, or else the parent of this item's designer, gets the grown
				// size, so growth spreads outward through nested containers.
				var newBoundsSetter = GetDesignerHost().GetDesigner(ReportItem.Parent) as IReportItemCompositeDesigner;
				if (newBoundsSetter == null)
				{
					ReportComponentDesigner reportItemDesigner = GetDesignerHost().GetDesigner(ReportItem) as ReportComponentDesigner;
					if (reportItemDesigner != null)
						newBoundsSetter = reportItemDesigner.Parent as IReportItemCompositeDesigner;
				}
				if (newBoundsSetter != null)
					newBoundsSetter.SetBounds(new DesignPoint(ReportItem.Left, ReportItem.Top), componentSize);
			}
		}

		public override void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
		{
			foreach (ContainerGlyph glyph in ContainerGlyphs)
			{
				var band = glyph as BandGlyph;
				// Only the band that holds the child matters, and the loop stops after handling
				// it.
				if (band != null && band.Band.ReportItems.Contains(childItem))
				{
					var glyphOffset = GetGlyphOffset(glyph);
					// The child's location is moved from list coordinates to band coordinates by
					// subtracting the band glyph's offset.
					location = new DesignPoint(location.Left - ConversionService.XToRoundedDesignLength(glyphOffset.X, location.Left.OriginalUnit), (location.Top - ConversionService.YToRoundedDesignLength(glyphOffset.Y, location.Top.OriginalUnit)));
					var parent = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					var parentDesigner = parent.GetDesigner(Component.Parent) as IReportItemCompositeDesigner;
					bool changed = false;
					// Negative sizes count as zero when the child's right and bottom edges are
					// computed.
					var newChildBottom = location.Top + Length.FromTwips(Math.Max(0, size.Height.ToTwips()), size.Height.OriginalUnit);
					var childLeft = location.Left + Length.FromTwips(Math.Max(0, size.Width.ToTwips()), size.Width.OriginalUnit);

					// Both edges are snapped to the grid before comparing. A child at a top of
					// 0.5in with a height of 0.75in in a 1in band gives a bottom of 1.25in, so the
					// band grows to at least that.
					var newBandHeight = ConversionService.ToGridSize(new DesignSize(new Length(), newChildBottom)).Height;
					var newComponentWidth = ConversionService.ToGridSize(new DesignSize(childLeft, new Length())).Width;

					if (ComponentWidth < newComponentWidth)
					{
						ComponentSize = new DesignSize(newComponentWidth, ComponentHeight);
						changed = true;
					}

					if (band.Band.Height < newBandHeight)
					{
						// The descriptor and the band both take the new height, then the list
						// height is recomputed from the bands, including its report item size.
						GetBandDescriptor(band.Band).SetHeight(newBandHeight);
						band.Band.SetHeight(newBandHeight);
						SynchronizeBandedListWithBands(false, true);
						changed = true;
					}

					if (changed && parentDesigner != null)
					{
						// Only a real change is passed to the parent, which receives the list's
						// own bounds in grid units.
						parentDesigner.NotifyChildBoundsUpdate(ReportItem, ConversionService.DisplayPointToDesignPointWithGridSpacing(Bounds.Location, location.Left.OriginalUnit), ConversionService.DisplaySizeToDesignSizeWithGridSpacing(Bounds.Size, size.Width.OriginalUnit));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Updates the designer when its component or a related component has changed.
		/// </summary>
		/// <param name="sender">object that caused the component to change</param>
		/// <param name="e">event arguments from which to get more detailed information</param>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);

			// Wrapper changes repaint the list unless a band synchronization is running, which
			// refreshes the list itself at the end.
			if (((e.Component == _bandedListComponent) && (!_ignoreSizeChanged)))
			{
				Refresh();
				BehaviorService.Invalidate();
			}
			else if ((e.Component == Component) || this.IsComponentStyleDesigner(e.Component))
			{
				if ((e.Member != null) && (e.Member.Name == "ComponentName"))
				{
					// Renaming the list renames its bands. The descriptors were created under the
					// old names, so the records are rebuilt unless the member also counts as a
					// size or location member.
					_bandedListComponent.RenameBands();

					if (Utils.GetSynchSize(e.Member) || Utils.GetSynchLocation(e.Member))
						SynchronizeBandsWithBandedListDesigner(false);
					else if (_bands != null)
						CreateBands();
				}

				Refresh();
				BehaviorService.Invalidate();
			}
			else if (IsBandStyleDesigner(e.Component))
			{
				// A style change on any band descriptor is written back into the component.
				this.BandedListComponent.UpdateCustomReportItemAndNotify();
			}
			else if (Utils.GetSynchSize(e.Member) || Utils.GetSynchLocation(e.Member) || (e.Member != null && e.Member.Name == "EndPoint"))
			{
				IDesignerHost hosts = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (hosts != null)
				{
					ReportItemDesigner itemDesigner = hosts.GetDesigner(e.Component as IComponent) as ReportItemDesigner;
					if (itemDesigner != null && Contains(itemDesigner))
						ValidateBounds();
				}
			}
			else if ((e.Member != null) && (e.Member.Name == "ComponentName"))
			{
				IDesignerHost hosts = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (hosts != null)
				{
					ReportItemDesigner itemDesigner = hosts.GetDesigner(e.Component as IComponent) as ReportItemDesigner;
					if (itemDesigner != null && Contains(itemDesigner))
					{
						if (_bandedListComponent != null)
							_bandedListComponent.UpdateCustomReportItemAndNotify();
					}
				}
			}
			// The fixed-size area is repainted after every change, whichever branch ran.
			InvalidateFixedSizeArea(e, null);
		}


		private bool IsBandStyleDesigner(object component)
		{
			// True only for a style designer that belongs to one of this list's band descriptors.
			var styleDesigner = component as StyleDesigner;
			return styleDesigner != null
			       && _bands.Any(bandInfo => (bandInfo.BandDescriptor.StyleDesigner == styleDesigner));
		}
		#endregion

		#region Filters

		/// <summary>
		/// The shadow property for the list's dataset. It reads as an empty string before the
		/// wrapper exists, which Validate reports as a missing dataset.
		/// </summary>
		[Category("Data")]
		[TypeConverter(typeof(DataSetNameConverter))]
		[ShadowProperty(ResourceKey.PropertyBandedListDataSetName, ResourceKey.PropertyBandedListDataSetNameDescription)]
		private string DataSetName
		{
			get { return BandedListComponent == null ? String.Empty : BandedListComponent.DataSetName; }
			set
			{
				if (BandedListComponent != null)
					BandedListComponent.DataSetName = value;
			}
		}

		#endregion

		#region Layout

		/// <summary>
		/// The layout flags below each forward to the wrapper and read as false before it exists.
		/// Setting them without a wrapper is ignored.
		/// </summary>
		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyBandedListKeepTogether, ResourceKey.PropertyBandedListKeepTogetherDescription)]
		private bool KeepTogether
		{
			get { return BandedListComponent != null && BandedListComponent.KeepTogether; }
			set
			{
				if (BandedListComponent != null)
					BandedListComponent.KeepTogether = value;
			}
		}


		[ShadowProperty(ResourceKey.PropertyBandedListPreventOrphanedHeader, ResourceKey.PropertyBandedListPreventOrphanedHeaderDescription)]
		[LocalizedCategory("Layout")]
		private bool PreventOrphanedHeader
		{
			get { return BandedListComponent != null && BandedListComponent.PreventOrphanedHeader; }
			set
			{
				if (BandedListComponent != null)
					BandedListComponent.PreventOrphanedHeader = value;
			}
		}

		[ShadowProperty(ResourceKey.PropertyBandedListPreventOrphanedFooter, ResourceKey.PropertyBandedListPreventOrphanedFooterDescription)]
		[LocalizedCategory("Layout")]
		private bool PreventOrphanedFooter
		{
			get { return BandedListComponent != null && BandedListComponent.PreventOrphanedFooter; }
			set
			{
				if (BandedListComponent != null)
					BandedListComponent.PreventOrphanedFooter = value;
			}
		}

		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyBandedListPageBreakAtStart, ResourceKey.PropertyBandedListPageBreakAtStartDescription)]
		private bool PageBreakAtStart
		{
			get { return BandedListComponent != null && BandedListComponent.PageBreakAtStart; }
			set
			{
				if (BandedListComponent != null)
					BandedListComponent.PageBreakAtStart = value;
			}
		}

		[ShadowProperty(ResourceKey.PropertyBandedListPageBreakAtEnd, ResourceKey.PropertyBandedListPageBreakAtEndDescription)]
		[LocalizedCategory("Layout")]
		private bool PageBreakAtEnd
		{
			get { return BandedListComponent != null && BandedListComponent.PageBreakAtEnd; }
			set
			{
				if (BandedListComponent != null)
					BandedListComponent.PageBreakAtEnd = value;
			}
		}

		[LocalizedCategory("Layout")]
		[ShadowProperty(ResourceKey.PropertyNewSection, ResourceKey.PropertyNewSectionDescription)]
		internal bool NewSection
		{
			get { return BandedListComponent != null && BandedListComponent.NewSection; }
			set
			{
				if (BandedListComponent != null)
					BandedListComponent.NewSection = value;
			}
		}

		/// <summary>
		/// Marked CplOnly, so it applies to the other report kind than the FixedSize and
		/// OverflowName properties below.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyConsumeWhiteSpace, ResourceKey.PropertyConsumeWhiteSpaceDescription)]
		[Category("Appearance")]
		[CplOnly]
		internal bool ConsumeWhiteSpace
		{
			get { return BandedListComponent != null && BandedListComponent.ConsumeWhiteSpace; }
			set
			{
				if (BandedListComponent != null)
					BandedListComponent.ConsumeWhiteSpace = value;
			}
		}

		/// <summary>
		/// Reads as DesignSize.Empty without a wrapper. Writes go through RestrictFixedSize before
		/// both dimensions are stored.
		/// </summary>
		[FplOnly]
		[ShadowProperty(ResourceKey.PropertyFixedSize, ResourceKey.PropertyFixedSizeDescription)]
		[LocalizedCategory("Layout")]
		internal DesignSize FixedSize
		{
			get
			{
				if (BandedListComponent == null)
					return DesignSize.Empty;
				return GetComponentFixedSize(BandedListComponent.FixedWidth, BandedListComponent.FixedHeight);
			}
			set
			{
				if (BandedListComponent == null)
					return;
				value = RestrictFixedSize(value);
				BandedListComponent.FixedWidth = value.Width;
				BandedListComponent.FixedHeight = value.Height;
			}
		}


		/// <summary>
		/// Unlike DataSetName, this reads as null rather than empty before the wrapper exists.
		/// </summary>
		[Category("Data")]
		[FplOnly]
		[ShadowProperty(ResourceKey.PropertyOverflowName, ResourceKey.PropertyOverflowNameDescription)]
		private string OverflowName
		{
			get { return BandedListComponent == null ? null : BandedListComponent.OverflowName; }
			set
			{
				if (BandedListComponent == null)
					return;
				BandedListComponent.OverflowName = value;
			}
		}

		#endregion

		#region Shadow Properties

		private void AddShadowProxies()
		{
			// RepeatWith is removed from the inherited shadow properties for this item.
			ShadowProperties.Remove("RepeatWith");
			// proxies for events/subnodes that are not shown in sidebar
			ShadowProperties["Header"] = new ShadowProperty(
                TypeDescriptor.CreateProperty(typeof(BandedListComponent), "Header",
				typeof(HeaderFooterBand), Categories.Layout,
				new DescriptionAttribute(CommonResources.PropertyBandedListHeaderDescription),
				new BrowsableAttribute(false)), CommonResources.PropertyBandedListHeader, false);

			ShadowProperties["Footer"] = new ShadowProperty(
                TypeDescriptor.CreateProperty(typeof(BandedListComponent), "Footer",
				typeof(HeaderFooterBand), Categories.Layout,
				new DescriptionAttribute(CommonResources.PropertyBandedListFooterDescription),
				new BrowsableAttribute(false)), CommonResources.PropertyBandedListFooter, false);

			ShadowProperties["Detail"] = new ShadowProperty(
                TypeDescriptor.CreateProperty(typeof(BandedListComponent), "Detail",
				typeof(DetailBand), Categories.Layout,
				new DescriptionAttribute(CommonResources.PropertyBandedListDetailDescription),
				new BrowsableAttribute(false)), CommonResources.PropertyBandedListDetail, false);

			ShadowProperties["Groups"] = new ShadowProperty(
                TypeDescriptor.CreateProperty(typeof(BandedListComponent), "Groups",
				typeof(GroupCollection), Categories.Layout, new BrowsableAttribute(false),
				new DescriptionAttribute(CommonResources.PropertyBandedListGroupsDescription),
				new BrowsableAttribute(false)), CommonResources.PropertyBandedListGroups, false);
		}
		#endregion

		#region Functional dispose pattern

		protected override void Dispose(bool disposing)
		{
			// The isDisposed flag makes a second call return at once. The base dispose runs in the
			// finally block even if cleanup throws.
			if (isDisposed)
				return;

			try
			{
				if (disposing)
				{
					// Events are detached first, so no selection or add event reaches the designer
					// while its bands are being destroyed.
					DetachEvents();
					// The descriptors are destroyed through the host only while the report item is
					// still sited.
					if (ReportItem.Site != null)
						DestroyBands();
					if (_bandedListAdorner != null && _bandedListAdorner.Glyphs.Count >= 1)
						((SelectionGlyph) _bandedListAdorner.Glyphs[0]).Dispose();
					// The adorners are removed without a repaint, because the designer is going
					// away.
					RemoveBandAdorners(false);
					RemoveBandedListAdorner(false);
					if (_fixedSizeGlyph != null)
						BehaviorService.RemoveGlyph(_fixedSizeGlyph);
				}
				isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion

		#region Event handling

		private void AttachEvents()
		{
			if (NotificationService != null)
			{
				// Selection changes drive UpdateAdorners, and component additions can grow the
				// active band.
				NotificationService.SelectionChanged += SelectionChangedHandler;
				NotificationService.ComponentAdded += ComponentAdded;
			}
		}

        private void ComponentAdded(object sender, ComponentEventArgs e)
        {
            // Only additions whose sender is this list's component are handled, and only while a
            // band is active.
            if (e.Component == null || sender != Component)
                return;

            ReportItem reportItem = e.Component as ReportItem;
            if (reportItem == null || _activeBandGlyph == null)
                return;

            BandDescriptor descriptor = GetBandDescriptor(_activeBandGlyph.Band);
            // A new item reaching below the active band grows the band to the item's bottom. For
            // example, a 1in band with an item at a top of 0.75in and a height of 0.5in becomes
            // 1.25in.
            if (reportItem.Top + reportItem.Height > descriptor.Height)
            {
                using (new ComponentUpdate(Component))
                {
                    descriptor.SetHeight(reportItem.Top + reportItem.Height);
                    SynchronizeBandedListWithBands(true, false);
                }
            }
        }

		private void DetachEvents()
		{
			if (NotificationService != null)
			{
				NotificationService.ComponentAdded -= ComponentAdded;
				NotificationService.SelectionChanged -= SelectionChangedHandler;
			}
		}

		private void UpdateAdorners()
		{
			if (Utils.IsFplReport(Component))
			{
				// For reports where Utils.IsFplReport is true, the fixed-size frame is shown only
				// while this list is the only selected component.
				if (IsComponentSelected && SelectionService.SelectionCount == 1)
					BehaviorService.AddToDefaultAdorner(_fixedSizeGlyph);
				else
					BehaviorService.RemoveGlyph(_fixedSizeGlyph);
				BehaviorService.Invalidate();
			}

			// ContainsSelection also sets the active band. Band titles show whenever the selection
			// is inside the list.
			if (ContainsSelection())
			{
				AddBandAdorners();
				if (_activeBandGlyph != null)
				{
					BandDescriptor descriptor = GetBandDescriptor(_activeBandGlyph.Band);
					// The selection glyph is added only while the active band's descriptor is
					// itself selected. Selecting an item inside a band removes it.
					if (descriptor != null && SelectionService.GetComponentSelected(descriptor))
					{
						AddBandedListAdorner();
						return;
					}
				}
				RemoveBandedListAdorner(true);
				return;
			}

			RemoveBandAdorners(true);
			RemoveBandedListAdorner(true);
		}

		private void SelectionChangedHandler(object sender, EventArgs e)
		{
			// Adorner changes are skipped while an undo replays selection changes.
			if (UndoService.UndoInProgress)
				return;
            
			UpdateAdorners();
		}

		/// <summary>
		/// determines whether a band or one of the band items is selected, and makes that band active
		/// </summary>
		/// <returns>true if a band or one of its items is selected</returns>
		private bool ContainsSelection()
		{
			// Selecting the list itself clears the active band and reports false, so no band
			// titles are shown for it.
			if (SelectionService.GetComponentSelected(Component))
			{
				SetActiveBand(null, true);
				return false;
			}

			// Bands are checked in order. The first band whose descriptor is selected, or that
			// holds a selected item at any depth, becomes active.
			foreach (BandGlyph bandGlyph in ContainerGlyphs)
			{
				var descriptor = GetBandDescriptor(bandGlyph.Band);
				if (descriptor != null && SelectionService.GetComponentSelected(descriptor))
				{
					SetActiveBand(bandGlyph, true);
					return true;
				}
				if (bandGlyph.ContainsSelection())
				{
					SetActiveBand(bandGlyph, true);
					return true;
				}
			}

			SetActiveBand(null, true);

			return false;
		}
		#endregion

		#region Implementation

		private void EnsureGlyphsInitialized()
		{
			// Runs once per designer. The body glyph and the band setup are created together.
			if (_defaultControlGlyph == null)
			{
				_defaultControlGlyph = new BandedListGlyph(this);
				CreateBands();
			}
		}

		private void CreateContainerGlyphs()
		{
			// The active band is cleared because the glyph it refers to is disposed here.
			_activeBandGlyph = null;
			// Disposing a band glyph detaches its item events and disposes its container.
			foreach (BandGlyph bandGlyph in ContainerGlyphs)
				bandGlyph.Dispose();
			// The designer is taken off the default adorner while its glyphs are replaced and put
			// back at the end.
			BehaviorService.RemoveFromDefaultAdorner(this);
			ContainerGlyphs.Clear();
			Controls.Clear();
			// The records are either null or about to be replaced here, so this call normally
			// returns early.
			CalculateVerticalOffsets();

			GlyphCollection glyphs = new GlyphCollection();
			// The glyphs are created in the same order as GetBands, so glyph positions match
			// record indexes.
			if (_bandedListComponent.Header != null)
				glyphs.Add(new BandGlyph(this, _bandedListComponent.Header));

			if (_bandedListComponent.Groups != null)
				foreach (Group group in _bandedListComponent.Groups)
				{
					if (group.Header != null)
						glyphs.Add(new BandGlyph(this, group.Header));
				}

			if (_bandedListComponent.Detail != null)
				glyphs.Add(new BandGlyph(this, _bandedListComponent.Detail));

			if (_bandedListComponent.Groups != null)
				for (int i = _bandedListComponent.Groups.Count - 1; i >= 0; i--)
				{
					Group group = _bandedListComponent.Groups[i];
					if (group.Footer != null)
						glyphs.Add(new BandGlyph(this, group.Footer));
				}

			if (_bandedListComponent.Footer != null)
				glyphs.Add(new BandGlyph(this, _bandedListComponent.Footer));

			ContainerGlyphs.AddRange(glyphs);
			BehaviorService.AddToDefaultAdorner((ReportComponentDesigner)this);
		}

		private void ApplyBandHeights()
		{
			// Writes each record's height into its band descriptor. Reading the struct through
			// foreach is fine here because nothing is assigned.
			foreach (BandInfo bandInfo in _bands)
				bandInfo.BandDescriptor.SetHeight(bandInfo.Height);
		}

		/// <summary>
		/// Static and recursive. It stops quietly at any item without a site, designer host or
		/// designer control.
		/// </summary>
		private static void EnsureChildrenSynchronized(ReportItem reportItem)
		{
			IDesignerHost host;
			Control designer;
			if (reportItem == null || reportItem.Site == null
				|| (host = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost) == null
				|| (designer = host.GetDesigner(reportItem) as Control) == null)
				return;

			// Only child controls that are report item designers with an item are resynced, and
			// the same is done for their own children.
			foreach (Control control in designer.Controls)
			{
				ReportItemDesigner childDesigner = control as ReportItemDesigner;
				if (childDesigner != null && childDesigner.ReportItem != null)
				{
					childDesigner.SynchronizeWithComponent();
					EnsureChildrenSynchronized(childDesigner.ReportItem);
				}
			}
		}

		private void CalculateBandHeights()
		{
			// Copies the band model heights into the records in GetBands order. The record array
			// must already match the current band count.
			int index = 0;
			if (_bandedListComponent.Header != null)
				_bands[index++].Height = _bandedListComponent.Header.Height;

			if (_bandedListComponent.Groups != null)
				foreach (Group group in _bandedListComponent.Groups)
				{
					if (group.Header != null)
						_bands[index++].Height = group.Header.Height;
				}

			if (_bandedListComponent.Detail != null)
				_bands[index++].Height = _bandedListComponent.Detail.Height;

			if (_bandedListComponent.Groups != null)
				for (int i = _bandedListComponent.Groups.Count - 1; i >= 0; i--)
				{
					Group group = _bandedListComponent.Groups[i];
					if (group.Footer != null)
						_bands[index++].Height = group.Footer.Height;
				}

			if (_bandedListComponent.Footer != null)
				_bands[index].Height = _bandedListComponent.Footer.Height;
		}

		private void CalculateVerticalOffsets()
		{
			// Nothing is computed while the records are missing or the list has no bands.
			if (_bands == null || GetNumberOfBands() == 0)
				return;

			// An undefined first height means the records were never filled, so heights are read
			// from the bands first.
			if (_bands.Length != 0 && _bands[0].Height.IsUndefined)
				CalculateBandHeights();

			// Offsets are running pixel sums. Heights of 20, 40 and 20 pixels give offsets of 0,
			// 20 and 60.
			int offset = 0;
			for (int i = 0; i < GetNumberOfBands(); i++)
			{
				_bands[i].VerticalOffset = offset;
				offset += ConversionService.ToDisplayHeight(_bands[i].Height);
			}
		}

		internal IEnumerable<BandDescriptor> GetBandDescriptors()
		{
			// Descriptors in GetBands order, read straight from the records.
			return _bands.Select(info => info.BandDescriptor);
		}

		internal Band GetActiveBand()
		{
			return ActiveBand.Band;
		}

		/// <summary>
		/// One adapter per band, wrapping that band's item collection. Items placed in a band are
		/// clamped like FixLocationAndSize, except that the floor is Length.Zero and the changes
		/// come back through ref parameters.
		/// </summary>
		internal sealed class BandedListContainerAdapter : ReportItemContainerAdapter
		{
			private readonly BandedListDesigner _designer; 
			public BandedListContainerAdapter(BandedListDesigner designer, ReportItemCollection itemCollection) : base(designer, itemCollection)
			{
				_designer = designer;
			}

			
			internal override void FixLocationAndSize(ref DesignPoint location, ref DesignSize size, ReportItem component)
			{
				DesignSize maximalSize = _designer.MaximalSize;
				// The allowed height is the band's possible growth: the list maximum minus the
				// list height plus the active band's height.
				if (_designer.ActiveBand != null)
					maximalSize = new DesignSize(maximalSize.Width, maximalSize.Height - _designer.ComponentHeight + _designer.ActiveBand.Band.Height);

				if (location.Left + size.Width > maximalSize.Width)
				{
					var unlocatedLeft = (maximalSize.Width - size.Width);
					location = new DesignPoint(unlocatedLeft < Length.Zero ? Length.Zero : unlocatedLeft, location.Top);
				}
				if (location.Top + size.Height > maximalSize.Height)
				{
					var unlocatedTop = (maximalSize.Height - size.Height);
					location = new DesignPoint(location.Left, unlocatedTop < Length.Zero ? Length.Zero : unlocatedTop);
				}
			}
		}

		/// <summary>
		/// Container glyph for one band. The base class receives a plain ContainerBehavior, which
		/// is replaced by a BandBehavior, and any item added to or removed from the band updates
		/// the list component.
		/// </summary>
		internal sealed class BandGlyph : ContainerGlyph
		{
			#region Constants
			
			/// <summary>
			/// Height in pixels of the strip at the band's bottom edge where the vertical resize
			/// cursor shows.
			/// </summary>
			private const int DragAreaHeight = 3;

			#endregion

			#region Fields

			private readonly BandedListDesigner _designer;
			private readonly Band _band;
			private Rectangle _dragArea;

			#endregion

			#region Constructors

			internal BandGlyph(BandedListDesigner designer, Band band) :
				base(new ContainerBehavior(), designer, new BandedListContainerAdapter(designer, band.ReportItems))
			{
				_designer = designer;
				_band = band;
				Behavior = new BandBehavior(designer);
				AttachEvents();
			}

			#endregion

			#region Properties

			/// <summary>
			/// Returns the far corner of the content measured from the band's origin, so empty
			/// space above or to the left of the items counts towards the minimum.
			/// </summary>
			internal DesignSize MinimalSize
			{
				get
				{
					DesignPoint location;
					DesignSize size;
					Container.GetMinimalBounds(out location, out size);
					return new DesignSize(location.Left + size.Width, location.Top + size.Height);
				}
			}

			internal Band Band
			{
				get
				{
					return _band;
				}
			}

			#endregion

			#region Methods

			private void AttachEvents()
			{
				Container.ReportItems.ItemAdded += ReportItemsChanged;
				Container.ReportItems.ItemRemoved += ReportItemsChanged;
			}

			private void DetachEvents()
			{
				Container.ReportItems.ItemAdded -= ReportItemsChanged;
				Container.ReportItems.ItemRemoved -= ReportItemsChanged;
			}

			protected override void Dispose(bool disposing)
			{
				if (Container != null)
				{
					DetachEvents();
					Container.Dispose();
				}
				base.Dispose(disposing);
			}
			#endregion

			#region Overrides

			public override Rectangle Bounds
			{
				get
				{
					if (_designer == null)
						return new Rectangle();

					// Recomputed on every read from the designer's position in the adorner window
					// plus the band's stored offset and height.
					Point p = _designer.BehaviorService.ControlToAdornerWindow(_designer);

					Rectangle controlBounds = new Rectangle(p.X, _designer.GetBandVerticalOffset(_band) + p.Y,
			_designer.Width, _designer.GetBandHeight(_band));

					// Reading Bounds also refreshes the drag strip, but only while the band can be
					// moved. GetHitTest uses the strip from the last Bounds read.
					if (Behavior != null && Behavior.CanMoveGlyph(this))
						_dragArea = new Rectangle(controlBounds.Left, controlBounds.Bottom - DragAreaHeight, controlBounds.Width, DragAreaHeight);
					return controlBounds;
				}
			}

			public override void Paint(PaintEventArgs pe)
			{
				base.Paint(pe);
				ControlPaint.DrawBorder(pe.Graphics, Bounds, BandedListConstants.DefaultBorderColor,
					ButtonBorderStyle.Solid);
			}

			public override Control ComponentDesigner
			{
				get
				{
					return _designer;
				}
			}

			public override IComponent Component
			{
				get
				{
					return _designer.Component;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="p">location at which to query</param>
			/// <returns>the proper mouse cursor for the given location</returns>
			public override Cursor GetHitTest(Point p)
			{
				// The drag strip is tested before the band body, so its bottom 3 pixels give the
				// vertical size cursor.
				if (_dragArea.Contains(p))
					return Cursors.SizeNS;
				if (Bounds.Contains(p))
					return Behavior.Cursor;
				return null;
			}

			private void ReportItemsChanged(object sender, ReportItemCollectionEventArgs e)
			{
				_designer.BandedListComponent.UpdateCustomReportItemAndNotify();
			}

			/// <summary>
			/// The descriptor is the object at every point of the band, so clicking a band area
			/// targets its descriptor.
			/// </summary>
			internal override object GetObjectAtPoint(Point point)
			{
				return _designer.GetBandDescriptor(_band);
			}

			public override Guid UIContext
			{
				get { return CommandConstants.BandedListUIContext; }
			}

			#endregion
			internal bool ContainsSelection()
			{
				// True when a direct item of the band, or any component nested at any depth inside
				// it, is selected.
				foreach (ReportItem item in Container.ReportItems)
				{
					if (_designer.SelectionService.GetComponentSelected(item))
						return true;
					if (item is IReportComponentContainer && ContainsSelection((IReportComponentContainer)item))
						return true;
				}

				return false;
			}

			private bool ContainsSelection(IReportComponentContainer componentContainer)
			{
				foreach (object component in componentContainer.Components)
				{
					if (_designer.SelectionService.GetComponentSelected(component))
						return true;
					var container = component as IReportComponentContainer;
					if (container != null && ContainsSelection(container))
						return true;
				}
				return false;
			}

			internal override RectangleF GetComponentBoundsAsTwips()
			{
				// The band rectangle in report twips. Its top is the list offset plus the heights
				// of the bands above it.
				var bandDescriptorOffset = _designer.GetReportOffsetForBand(_band);
				return new RectangleF(bandDescriptorOffset.Width, bandDescriptorOffset.Height,
					_designer.ComponentWidth.ToTwips(), _band.Height.ToTwips());
			}

			/// <summary>
			/// Gets all in-use SnapGlyphs for the report that this component is being drawn on.
			/// </summary>
			internal override IEnumerable<Glyph> GetAllSnapGlyphs()
			{
				var snapGlyphs = base.GetAllSnapGlyphs();
				// Inactive bands leave themselves out of their snap glyph set. Only the active
				// band includes itself.
				if (this == _designer.ActiveBand)
					return snapGlyphs;

				return snapGlyphs.Except(new[] { this });
			}
		}

		/// <summary>
		/// The body glyph of the list. When the fixed-size glyph exists, its bounds come from the
		/// fixed-size frame, while the drawn border uses the designer's own size.
		/// </summary>
		private sealed class BandedListGlyph : ReportItemBodyGlyph
		{
			private readonly BandedListDesigner _designer;

			#region Constructors

			internal BandedListGlyph(BandedListDesigner designer) : base(designer.BehaviorService, designer)
			{
				_designer = designer;
				Behavior = new BandedListBehavior(designer);
			}

			#endregion

			#region Overrides

			public override Rectangle ClipBounds
			{
				get
				{
					// One pixel is added in each direction so that a border drawn on the right and
					// bottom edges is inside the clip.
					Rectangle clip = ControlBounds;
					clip.Width += 1;
					clip.Height += 1;
					return clip;
				}
			}

			public override Rectangle Bounds
			{
				get
				{
					if (_designer == null || _designer._fixedSizeGlyph == null)
						return base.Bounds;
					return _designer._fixedSizeGlyph.GetFixedSizeBounds();
				}
			}

			protected internal override Rectangle ControlBounds
			{
				get
				{
					if (_designer == null)
						return base.Bounds;
					return new Rectangle(base.Bounds.Location, _designer.Size);
				}
			}

			public override void Paint(PaintEventArgs pe)
			{
				// The fixed-size frame is drawn first and the border last, so the border sits on
				// top.
				if (_designer._fixedSizeGlyph != null)
					_designer._fixedSizeGlyph.RenderFixedSizeFrame(pe.Graphics);
				base.Paint(pe);
				pe.Graphics.DrawRectangle(new Pen(BandedListConstants.DefaultBorderColor), ControlBounds);
			}

			public override Guid UIContext
			{
				get { return CommandConstants.BandedListUIContext; }
			}

			#endregion

			internal override IEnumerable<SnapPoint> GetFixedPoints()
			{
				// Adds top and bottom snap points at both edges for every band. Three bands add
				// twelve points, and the bottom of one band matches the top of the next.
				RectangleF bounds = GetComponentBoundsAsTwips();
				List<SnapPoint> points = new List<SnapPoint>(base.GetFixedPoints());
				float top = bounds.Top;
				foreach (var bandInfo in _designer._bands)
				{
					points.Add(new SnapPoint(SnapLineType.BoundTop, new PointF(bounds.Left, top)));
					points.Add(new SnapPoint(SnapLineType.BoundTop, new PointF(bounds.Right, top)));
					top += bandInfo.Height.ToTwips();
					points.Add(new SnapPoint(SnapLineType.BoundBottom, new PointF(bounds.Left, top)));
					points.Add(new SnapPoint(SnapLineType.BoundBottom, new PointF(bounds.Right, top)));
				}
				return points.AsReadOnly();
			}

			internal override IEnumerable<Glyph> GetAllSnapGlyphs()
			{
				// The snap glyphs of every band glyph, followed by the base set.
				return _designer.ContainerGlyphs.Cast<Glyph>().SelectMany(g => g.GetAllSnapGlyphs()).Concat(base.GetAllSnapGlyphs());
			}
		}

		private sealed class SelectionGlyph : Glyph
		{
			#region Constructors

			/// <summary>
			/// A grip image for the whole list, made transparent when it is loaded. It is only in
			/// an adorner while the active band's descriptor is selected.
			/// </summary>
			internal SelectionGlyph(BandedListDesigner designer) : base(new DefaultControlBehavior())
			{
				_designer = designer;
				_selectionImage = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(CommonResources.BandedListSelection);
			}

			#endregion

			#region Overrides

			public override Rectangle Bounds
			{
				get
				{
					if (_designer == null || _selectionImage == null)
						return new Rectangle();

					// Reading Bounds repositions the image: one image width to the right of the
					// designer's corner, and half its height above it. A 16x16 image at (100,50)
					// is drawn at (116,42).
					_imageBounds = new Rectangle(0, 0, _selectionImage.Width, _selectionImage.Height);
					_imageBounds.Location = _designer.BehaviorService.ControlToAdornerWindow(_designer);
					_imageBounds.X += _imageBounds.Width;
					_imageBounds.Y -= _imageBounds.Height / 2;

					// The glyph's bounds are the whole list body, but only the image rectangle
					// answers hit tests.
					return _designer.ControlGlyph.Bounds;
				}
			}

			public override Control ComponentDesigner
			{
				get
				{
					return _designer;
				}
			}

			public override IComponent Component
			{
				get
				{
					return _designer.Component;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="p">location at which to query</param>
			/// <returns>the proper mouse cursor for the given location</returns>
			public override Cursor GetHitTest(Point p)
			{
				if (_imageBounds.Contains(p))
				{
					// A locked list shows the behavior's cursor over the image instead of the move
					// cursor.
					if (Behavior != null && !Behavior.CanMoveGlyph(this))
						return Behavior.Cursor;
					return Cursors.SizeAll;
				}
				return null;
			}

			public override void Paint(PaintEventArgs pe)
			{
				pe.Graphics.DrawImageUnscaled(_selectionImage, _imageBounds);
			}

			internal void Dispose()
			{
				// Releases the image once. Bounds returns an empty rectangle after that.
				if (_selectionImage != null)
				{
					_selectionImage.Dispose();
					_selectionImage = null;
				}
			}

			public override Guid UIContext
			{
				get { return CommandConstants.BandedListUIContext; }
			}

			#endregion

			#region Fields

			private readonly BandedListDesigner _designer;
			private Image _selectionImage;
			private Rectangle _imageBounds;

			#endregion
		}

		/// <summary>
		/// The title strip drawn just above the active band, showing the band's name. Its component
		/// is the band descriptor, so the strip belongs to that band.
		/// </summary>
		private sealed class BandSelectedTitleGlyph : Glyph
		{
			#region Constructors

			internal BandSelectedTitleGlyph(BandedListDesigner designer) : base(new BandSelectedTitleBehavior())
			{
				_designer = designer;
			}

			#endregion

			#region Properties

			private int TitleHeight
			{
				get
				{
					// The 14pt title height converted to pixels at the current zoom.
					return _designer.ConversionService.ToDisplayHeight(TitleHeightLength);
				}
			}

			public override Rectangle Bounds
			{
				get
				{
					if (_designer == null || _selectedBand == null)
						return new Rectangle();
					Rectangle bandBounds = _selectedBand.Bounds;
					// The strip lies directly above the band, so it covers the bottom of whatever
					// is drawn above the band.
					bandBounds.Y -= TitleHeight;
					bandBounds.Height = TitleHeight;

					return bandBounds;
				}
			}
			#endregion

			#region Methods

			internal void SetSelectedBandGlyph(BandGlyph bandGlyph)
			{
				// The descriptor is looked up once when the band is chosen. Setting null clears
				// both fields.
				_selectedBand = bandGlyph;
				if (_selectedBand != null)
					_selectedComponent = _designer.GetBandDescriptor(_selectedBand.Band);
				else
					_selectedComponent = null;
			}
			#endregion

			#region Overrides

			public override Control ComponentDesigner
			{
				get
				{
					return _designer;
				}
			}

			public override IComponent Component
			{
				get
				{
					return _selectedComponent;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="p">location at which to query</param>
			/// <returns>the proper mouse cursor for the given location</returns>
			public override Cursor GetHitTest(Point p)
			{
				if (Bounds.Contains(p))
					return Behavior.Cursor;
				return null;
			}

			public override void Paint(PaintEventArgs pe)
			{
				// A strip of zero height or zero width is skipped, which is the case while no band
				// is selected.
				if (Bounds.Height == 0 || Bounds.Width == 0)
					return;

				using (Font titleFont = new Font(FontName, _designer.ConversionService.ScaleFontSize(FontSize)))
				{
					ControlRendering renderer = new ControlRendering(_designer.Component.Site, null);
					renderer.DrawHorizontalConcaveRectangle(Bounds, pe.Graphics);
					// The text starts 40 pixels in and is clamped so it never runs past the
					// strip's right edge.
					Rectangle textBound = new Rectangle(Bounds.Left + TextIndent, Bounds.Top, Bounds.Width - TextIndent, Bounds.Height);
					if (textBound.Right > Bounds.Right)
						textBound.Width = Math.Max(0, Bounds.Right - textBound.Left);

					// The name is drawn only if the strip is taller than the font.
					if (textBound.Height > titleFont.Height)
					{
						StringFormat format = (StringFormat.GenericDefault.Clone() as StringFormat);
						if (format != null)
						{
							format.LineAlignment = StringAlignment.Center;
							format.Alignment = StringAlignment.Near;
							format.Trimming = StringTrimming.Character;
							format.FormatFlags = StringFormatFlags.LineLimit;
						}
						pe.Graphics.DrawString(_selectedBand.Band.Name, titleFont,
						                       SystemBrushes.ControlText, textBound, format);
					}
				}
			}

			public override Guid UIContext
			{
				get { return CommandConstants.BandedListUIContext; }
			}

			#endregion

			#region Constants
			/// <summary>
			/// Internal so that InvalidateBands can extend its repaint area upward by the same
			/// height.
			/// </summary>
			internal static readonly Length TitleHeightLength = new Length("14pt");
			private const string FontName = "Tahoma";
			private const int FontSize = 8;
			private const int TextIndent = 40;

			#endregion

			#region Fields

			private readonly BandedListDesigner _designer;
			private BandGlyph _selectedBand;
			private IComponent _selectedComponent;

			#endregion

		}

		/// <summary>
		/// Clicking the selected-band title focuses the list designer if it does not already
		/// contain focus, and consumes the click.
		/// </summary>
		private sealed class BandSelectedTitleBehavior : TransparentBehavior
		{
			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				if (base.OnMouseDown(glyph, button, mouseLoc))
					return true;
				if (glyph == null || glyph.ComponentDesigner == null)
				{
					// A glyph without a designer is logged as an error and the click is not
					// consumed.
					Trace.TraceError("BandSelectedTitleBehavior.OnMouseDown: Invalid glyph for this behavior");
					return false;
				}

				if (!Utils.ContainsFocus(glyph.ComponentDesigner))
					glyph.ComponentDesigner.Focus();

				return true;
			}
		}

		/// <summary>
		/// A dimmed name label over the top of each inactive band. It takes no hits, so clicks go
		/// through to the band.
		/// </summary>
		private sealed class BandTitleGlyph : Glyph
		{
			#region Constructors

			internal BandTitleGlyph(BandedListDesigner designer, BandGlyph selectedBand) : base(new TransparentBehavior())
			{
				_designer = designer;
				SetBandGlyph(selectedBand);
			}

			#endregion

			#region Properties

			private int TitleHeight
			{
				get
				{
					return _designer.ConversionService.ToDisplayHeight(TitleHeightLength);
				}
			}

			public override Rectangle Bounds
			{
				get
				{
					if (_designer == null || _selectedBand == null)
						return new Rectangle();
					Rectangle bandBounds = _selectedBand.Bounds;
					// The label is never taller than 11pt, and never taller than the band.
					bandBounds.Height = Math.Min(TitleHeight, bandBounds.Height);

					return bandBounds;
				}
			}

			#endregion

			#region Methods

			private void SetBandGlyph(BandGlyph bandGlyph)
			{
				_selectedBand = bandGlyph;
				_selectedComponent = (_selectedBand == null) ? null :
					_designer.GetBandDescriptor(_selectedBand.Band);
			}

			#endregion

			#region Overrides

			public override Control ComponentDesigner
			{
				get
				{
					return _designer;
				}
			}

			public override IComponent Component
			{
				get
				{
					return _selectedComponent;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="p">location at which to query</param>
			/// <returns>the proper mouse cursor for the given location</returns>
			public override Cursor GetHitTest(Point p)
			{
				// Returning null means no cursor is offered and the hit passes to the glyphs
				// below.
				return null;
			}

			public override void Paint(PaintEventArgs pe)
			{
				Trace.Assert(pe != null && pe.Graphics != null, "Invalind PaintEventArgs");
				// Bands shorter than the title height show no label at all.
				if (Bounds.Height < TitleHeight || Bounds.Width == 0)
					return;

				using (Font titleFont = new Font(FontName, _designer.ConversionService.ScaleFontSize(FontSize)))
				{
					StringFormat format = (StringFormat.GenericDefault.Clone() as StringFormat);
					if (format != null)
					{
						format.LineAlignment = StringAlignment.Center;
						format.Alignment = StringAlignment.Far;
						format.Trimming = StringTrimming.Character;
						format.FormatFlags = StringFormatFlags.LineLimit;
					}
					var newBounds = Bounds;
					// The label is as wide as the measured name plus 2 pixels, capped at the band
					// width.
					var width = pe.Graphics.MeasureString(_selectedBand.Band.Name, titleFont, newBounds.Width, format).ToSize().Width;
					width = Math.Min(width + TextAdjustment, newBounds.Width);
					// The label is right-aligned to whichever is nearer: the clip's right edge or
					// the band's right edge. With a 60-pixel name, a band from 0 to 300 and a clip
					// ending at 250, the label is 62 pixels wide and starts at 188.
					newBounds.X = Math.Min(((int)(pe.Graphics.ClipBounds.Width + pe.Graphics.ClipBounds.Left)), newBounds.Right) - width;
					// A label that would start left of the band is not drawn.
					if(newBounds.X < Bounds.Left)
						return;
					newBounds.Width = width;
					if (newBounds.Right > Bounds.Right)
						newBounds.Width = Math.Max(0, Bounds.Right - newBounds.Left);
					// The background uses alpha 63 out of 255, so the band contents show through.
					pe.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(AlphaValue, SystemColors.Control)), newBounds.Left, Bounds.Top, newBounds.Width, Bounds.Height);
					
					if (newBounds.Height > titleFont.Height)
					{
						pe.Graphics.DrawString(_selectedBand.Band.Name, titleFont, new SolidBrush(Color.FromArgb(AlphaValue, SystemColors.ControlText)), newBounds, format);
					}
				}
			}

			public override Guid UIContext
			{
				get { return CommandConstants.BandedListUIContext; }
			}

			#endregion

			#region Constants

			private static readonly Length TitleHeightLength = new Length("11pt");
			private const string FontName = "Tahoma";
			private const int FontSize = 7;
			private const int TextAdjustment = 2;
			private const int AlphaValue = 63;

			#endregion

			#region Fields

			private readonly BandedListDesigner _designer;
			private BandGlyph _selectedBand;
			private IComponent _selectedComponent;

			#endregion
		}

		/// <summary>
		/// Behavior of the list's body glyph. Key presses and field selection go to the active band
		/// when there is one, and resizing keeps the bands and the fixed-size frame in step.
		/// </summary>
		private sealed class BandedListBehavior : CompositeBehavior
		{
			internal BandedListBehavior(BandedListDesigner designer)
			{
				_designer = designer;
			}

			protected override void ResizeComponent(Glyph glyph)
			{
				// A locked glyph is not resized.
				if (glyph != null && glyph.Behavior != null && !glyph.Behavior.CanMoveGlyph(glyph))
					return;

				ReportComponentDesigner componentDesigner = glyph != null ? glyph.ComponentDesigner as ReportComponentDesigner : null;
				if (componentDesigner == null)
					return;
				if (glyph.Component == null || glyph.Component.Site == null)
					return;

				// The starting location is kept so that the fixed-size glyph can be told how far
				// the list moved.
				Length ol = componentDesigner.ComponentLeft, ot = componentDesigner.ComponentTop;
				componentDesigner.StartTransaction();
				// Setting the flag makes the ComponentSize setter skip its own proportional band
				// rescale for this resize.
				_designer.GlyphChanged = true;
				try
				{
					var fixedSizeDesigner = glyph.ComponentDesigner as IFixedSizeDesigner;
					var fixedSizeGlyph = (fixedSizeDesigner != null) ? fixedSizeDesigner.FixedSizeGlyph : null;
					if (fixedSizeGlyph != null)
					{
						DesignPoint currentLocation = fixedSizeDesigner.CurrentLocation;
						fixedSizeGlyph.MainGlyphUpdateBeforeResize(currentLocation.Left - ol, currentLocation.Top - ot);
					}
					// The body glyph does not raise the changing notification here. Other glyphs
					// do, with no member named.
					if (!(glyph is ControlBodyGlyph) && componentDesigner.NotificationService != null)
						componentDesigner.NotificationService.OnComponentChanging(this, new ComponentChangingEventArgs(componentDesigner.Component, null));
					UpdateParentDesigners();
					componentDesigner.SynchronizeWithDesigner();

					var containerDesigner = componentDesigner as IReportItemContainerDesigner;
					// Each child designer of a container resyncs after the list resyncs.
					if (containerDesigner != null && containerDesigner.Designers != null)
					{
						for (int i = 0; i < containerDesigner.Designers.Count; i++)
						{
							containerDesigner.Designers[i].SynchronizeWithDesigner();
						}
					}
					if (fixedSizeGlyph != null)
					{
						fixedSizeGlyph.MainGlyphUpdate(componentDesigner.ComponentLeft - ol, componentDesigner.ComponentTop - ot);
					}
				}
				finally
				{
					// The component is updated in the finally block, so a failed resize still
					// writes the state before the transaction ends.
					_designer.BandedListComponent.UpdateCustomReportItemAndNotify();
					componentDesigner.EndTransaction();
				}
			}

			public override void OnKeyDown(Glyph glyph, KeyEventArgs e)
			{
				// With an active band, keyboard moves go to that band's behavior.
				BandGlyph activeBand = _designer.ActiveBand;
				if (activeBand != null)
					activeBand.Behavior.OnKeyDown(activeBand, e);
				else
					base.OnKeyDown(glyph, e);
			}

			protected override bool ResizeComponentDesigner(Glyph glyph, Point location)
			{
				var hosts = _designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (hosts == null)
					return false;
				var designer = glyph.ComponentDesigner as ReportComponentDesigner;
				if (designer == null)
					return false;
				// The undo service is disabled during each interactive resize step, and its
				// earlier state is restored in the finally block.
				var undoService = hosts.GetService(typeof(UndoService)) as UndoService;
				bool initialValue = false;

				if (undoService != null)
				{
					initialValue = undoService.Enabled;
					undoService.Enabled = false;
				}
				bool result;
				try
				{
					Length oldLeft = designer.ComponentLeft, oldTop = designer.ComponentTop;
					result = base.ResizeComponentDesigner(glyph, location);
					if (result)
					{
						var fixedSizeDesigner = designer as IFixedSizeDesigner;
						var fixedSizeGlyph = (fixedSizeDesigner != null) ? fixedSizeDesigner.FixedSizeGlyph : null;
						if (fixedSizeGlyph != null)
						{
							DesignPoint currentLocation = fixedSizeDesigner.CurrentLocation;
							// After a successful step, the fixed-size glyph is told how far the
							// list moved.
							fixedSizeGlyph.MainGlyphResizing(currentLocation.Left - oldLeft, currentLocation.Top - oldTop);
						}
					}
				}
				finally
				{
					if (undoService != null)
						undoService.Enabled = initialValue;
				}
				if (result)
					BandedListDesigner.EnsureChildrenSynchronized(_designer.ReportItem);
				return result;
			}

			protected override Rectangle EnsureFitMinimalDesignersBounds(CompositeReportItemDesignerBase designer, Rectangle bounds)
			{
				Rectangle newBounds = base.EnsureFitMinimalDesignersBounds(designer, bounds);
				// Only shrinking needs the content check. EnsureNewHeight returns the current
				// height when a band would no longer fit its items.
				if (newBounds.Height < designer.Bounds.Height)
				{
					newBounds.Height = _designer.EnsureNewHeight(newBounds.Height);
				}
				return newBounds;
			}

			public override bool OnFieldSelected(Glyph glyph, IDataObject data)
			{
				// Without an active band, the base class handles the selected field.
				if (_designer.ActiveBand == null)
					return base.OnFieldSelected(glyph, data);
				return _designer.ActiveBand.Behavior.OnFieldSelected(glyph, data);
			}

			private readonly BandedListDesigner _designer;
		}

		/// <summary>
		/// Behavior of each band glyph: activation, dropping data or items into the band, and
		/// dragging the band's bottom edge to change its height.
		/// </summary>
		private sealed class BandBehavior : ContainerBehavior
		{
			#region Constructors

			internal BandBehavior(BandedListDesigner designer)
			{
				_designer = designer;
			}

			#endregion

			#region Overrides

			internal override bool CanAutoResizeGlyph(Glyph glyph)
			{
				// Band glyphs always allow automatic resizing.
				return true;
			}

			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				// Clicking a band makes it active before the base class handles the click.
				_designer.SetActiveBand(glyph as BandGlyph, false);
				return base.OnMouseDown(glyph, button, mouseLocation);
			}

			public override void OnDragOver(Glyph glyph, DragEventArgs eventArgs)
			{
				// The band is activated and the titles shown only when the drag enters a different
				// band, not on every drag-over event.
				if (!ReferenceEquals(_designer.ActiveBand, glyph as BandGlyph))
				{
					_designer.SetActiveBand(glyph as BandGlyph, false);
					_designer.StartDragOver();
				}
				base.OnDragOver(glyph, eventArgs);
			}

			public override void OnDragLeave(Glyph glyph, EventArgs eventArgs)
			{
				// Leaving a band clears the active band and hides the titles.
				_designer.SetActiveBand(null, false);
				_designer.EndDragOver();
				base.OnDragLeave(glyph, eventArgs);
			}

			public override void OnDragDrop(Glyph glyph, DragEventArgs e)
			{
				// The whole drop runs inside a single component update of the list.
				using (new ComponentUpdate(_designer.Component))
				{
					_designer.UndoService.InvertedTransaction = DragDrop.MoveOrCopy;
					// The base drop is skipped at this point for a glyph drag of copy or move onto
					// a band.
					if (!(DragDrop.Dragging && (glyph is BandGlyph) &&
					    DragDrop.BehaviorService != null && e != null && e.Data != null && (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) != 0))
						base.OnDragDrop(glyph, e);

					if (DragDrop.DataObjectNavigator != null && DragDrop.Glyphs == null && DragDrop.ContainerGlyph != null
						&& DragDrop.ContainerGlyph.ComponentDesigner != null)
					{
						IReportItemCompositeDesigner compositeDesigner = DragDrop.ContainerGlyph.ComponentDesigner as IReportItemCompositeDesigner;
						// Report data dropped on a band becomes a new text box or image, bound to
						// the dropped field.
						if (DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
						{
							// resetting DragDrop
							ClearDraggedGlyphs(glyph);
							// The drag state is replaced with a fresh one for this band before the
							// item is created.
							DragDrop = new DragDropInfo(this, glyph, e, false);

							ReportItem reportItem;
							ReportItemDesigner newItemDesigner = null;

							if (compositeDesigner == null)
							{
								// When the drop container is not a composite designer, the
								// container's own item receives the data instead of a new item.
								reportItem = DragDrop.ContainerGlyph.Component as ReportItem;
								newItemDesigner = DragDrop.ContainerGlyph.ComponentDesigner as ReportItemDesigner;
							}
							else
							{
								// An image is created for embedded images or data that
								// Utils.IsDataSuitableForImage accepts. Anything else gets a text
								// box.
								Type alternativeType = !(DragDrop.DataObjectNavigator.GetObject() is EmbeddedImageCollection) && !Utils.IsDataSuitableForImage(DragDrop.DataObjectNavigator)
									? typeof(GrapeCity.QuaveRen.PageReportModel.TextBox)
									: typeof(GrapeCity.QuaveRen.PageReportModel.Image);
								reportItem = compositeDesigner.Add(alternativeType,
									_designer.ConversionService.ToGridPoint(DragDrop.PointInClient()), default(DesignSize));
							}
							if (reportItem != null && reportItem.Site != null)
								newItemDesigner = (reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost).GetDesigner(reportItem) as ReportItemDesigner;

							bool skipAssignDataToReportItem = false;
							object dragDropData = DragDrop.DataObjectNavigator.GetObject();
							// For images, and for text boxes receiving a report or parameter
							// collection, AdjustDataBinding may bind the data itself. When it
							// does, the value expression below is skipped.
							if (newItemDesigner != null && (newItemDesigner is ImageDesigner || newItemDesigner is TextItemDesigner &&
																		 (dragDropData is Report || dragDropData is ReportParameterCollection)))
							{
								skipAssignDataToReportItem = Utils.AdjustDataBinding(newItemDesigner, DragDrop.DataObjectNavigator);
							}
							if (!skipAssignDataToReportItem)
							{
								// Fields dropped outside the detail band get an aggregate.
								bool isNotDetail = !(((BandGlyph) glyph).Band is DetailBand);
								AssignDataToReportItem(newItemDesigner, DragDrop.DataObjectNavigator, isNotDetail);
							}
							// The tracking and drag state are reset before returning, because the
							// base drop is not run for this case.
							TrackingInfo = new MouseTrackingInfo();
							DragDrop = new DragDropInfo();
							return;
						}
					}
					base.OnDragDrop(glyph, e);
				}
			}

			public override bool OnFieldSelected(Glyph glyph, IDataObject data)
			{
				ReportItemDesigner itemDesigner = glyph.ComponentDesigner as ReportItemDesigner;
				if (itemDesigner == null)
					return base.OnFieldSelected(glyph, data);
				if (glyph.Component == null || glyph.Component.Site == null)
					return base.OnFieldSelected(glyph, data);
				// The selected field is turned into a navigator through the data object service.
				// Without that service, the base class handles it.
				var dataObjectService = glyph.Component.Site.GetService(typeof(IDataObjectService)) as IDataObjectService;
				if (dataObjectService == null)
					return base.OnFieldSelected(glyph, data);
				DataObjectNavigator dataObject = dataObjectService.GetDataObjectNavigator(data);
				// An aggregate is used whenever the active band is not the detail band.
				AssignDataToReportItem(itemDesigner, dataObject, !_designer.IsDetailBandActive());
				return true;
			}

			private void AssignDataToReportItem(ReportComponentDesigner itemDesigner, DataObjectNavigator navigator, bool isNotDetail)
			{
				// Starts as an empty expression, which is what the item gets when the navigator
				// has no field.
				ExpressionInfo reportItemExpr = ExpressionInfo.FromString(String.Empty);
				IDataSet dataset = navigator.GetObject() as IDataSet;
				ISchemaField field = null;
				if (navigator.Nodes.Count > 0)
				{
					field = navigator.Nodes[0].GetObject() as ISchemaField;
				}
				if (field != null)
				{
					// Builds either "=" plus the field expression, or "=" plus the aggregate name,
					// "(", the field expression and ")". The aggregate is the one
					// Utils.GetAggregate picks for the field.
					StringBuilder value = new StringBuilder("=");
					string aggregate = isNotDetail ? Utils.GetAggregate(field) : String.Empty;
					if (isNotDetail)
						value.Append(aggregate).Append("(");
					value.Append(Utils.GenerateFieldValueExpression(field.Name));
					if (isNotDetail)
						value.Append(")");
					reportItemExpr = ExpressionInfo.FromString(value.ToString());
				}
				itemDesigner.StartTransaction();
				try
				{
					// The list takes the dropped dataset's name only if it has no dataset yet, so
					// an existing binding is kept.
					if (dataset != null && String.IsNullOrEmpty(_designer.DataSetName))
						_designer.SetShadowProperty("DataSetName", dataset.Name);
					itemDesigner.SetShadowProperty("Value", reportItemExpr);
					if (field != null)
						itemDesigner.SetShadowProperty("DataElementName", field.Name);
					if (itemDesigner is ImageDesigner)
					{
						// A field of array type, or no field at all, makes the image read from the
						// database. Otherwise the image is marked as embedded, with the MIME type
						// set to image/bmp.
						ImageSource source = (field == null || field.DataType.IsArray) ?
							ImageSource.Database : ImageSource.Embedded;
						itemDesigner.SetShadowProperty("Source", source);
						itemDesigner.SetShadowProperty("MIMEType",
							ExpressionInfo.FromString("image/bmp"));
					}
				}
				finally
				{
					itemDesigner.EndTransaction();
				}
			}

			internal override SizeMoveCapabilities GetSizeMoveCapabilities(Glyph glyph, Point micePosition, Cursor cursor)
			{
				// A locked designer cannot be sized or moved.
				if (GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Behavior.GetDesignerLock(glyph))
					return SizeMoveCapabilities.None;

				// Only the vertical size cursor, shown over the bottom drag strip, allows
				// resizing, and then only vertically.
				return (cursor == Cursors.SizeNS) ? SizeMoveCapabilities.CanSizeVertically : SizeMoveCapabilities.None;
			}

			public override bool OnMouseUp(Glyph glyph, MouseButtons button)
			{
				ComponentUpdate componentUpdate = null;
				// A left-button resize is wrapped in a component update that commits after the
				// base handles the mouse-up.
				if (TrackingInfo.TrackSize && (button == MouseButtons.Left))
				{
					componentUpdate = new ComponentUpdate(_designer.Component);
				}
				try
				{
					return base.OnMouseUp(glyph, button);
				}
				finally
				{
					if (componentUpdate != null)
					{
						// The component is updated before the commit, so the committed state holds
						// the new band height.
						_designer.BandedListComponent.UpdateCustomReportItemAndNotify();
						componentUpdate.Commit();
					}
				}
			}

			/// <summary>
			/// Resizes the glyph depending on the mouse location
			/// </summary>
			public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				// While size tracking, mouse moves resize the band directly.
				if (TrackingInfo.TrackSize)
					return ResizeComponentDesigner(glyph, mouseLocation);
				return base.OnMouseMove(glyph, button, mouseLocation);
			}

			internal override void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs eventArgs)
			{
				base.OnMouseSizeCapture(glyph, eventArgs);
				// Records the band's bounds at the start of the drag, and the largest height it
				// may reach.
				_trackingArea = glyph.Bounds;
				_maxBandHeight = Length.Zero;
				//The most height the current band can grow is to the point where the report
				//cannot expand any more than _MaximalHeight
				Length reportItemHeight = _designer.ComponentHeight;
				Length maxHeight = _designer.MaximalSize.Height;
				if (glyph is BandGlyph)
				{
					BandDescriptor descriptor = _designer.GetBandDescriptor(((BandGlyph)glyph).Band);
					if (descriptor != null)
						_maxBandHeight = descriptor.Height + maxHeight - reportItemHeight;
				}
			}

			protected override void ResizeComponent(Glyph glyph)
			{
				if (glyph == null)
					return;
				// Marks the resize as glyph-driven so that the ComponentSize setter leaves the
				// band heights alone.
				_designer.GlyphChanged = true;
				base.ResizeComponent(glyph);
			}

			protected override bool ResizeComponentDesigner(Glyph glyph, Point location)
			{
				// Anything but a tracked band resize is handled by the base class.
				if (!TrackingInfo.TrackSize || glyph == null || !(glyph is BandGlyph) || glyph.ComponentDesigner == null || glyph.Component == null)
					return base.ResizeComponentDesigner(glyph, location);

				BandGlyph bandGlyph = (glyph as BandGlyph);
				Rectangle oldBounds = bandGlyph.Bounds;
				Rectangle newBounds = GetNewBounds(bandGlyph, location);
				if (oldBounds.Height != newBounds.Height)
				{
					BandDescriptor descriptor = _designer.GetBandDescriptor(bandGlyph.Band);
					if (descriptor != null)
					{
						// The new height is converted to grid units in the descriptor's unit and
						// clamped to the cap set at capture.
						Length descriptorHeight = _designer.ConversionService.ToGridSize(newBounds.Size,
									descriptor.Height.OriginalUnit).Height;

						if (descriptorHeight > _maxBandHeight)
							descriptorHeight = Length.FromTwips(_maxBandHeight.ToTwips(), descriptorHeight.OriginalUnit);

						// The band model is converted separately in its own original unit and
						// clamped the same way.
						Length bandHeight = _designer.ConversionService.ToGridSize(newBounds.Size,
										bandGlyph.Band.Height.OriginalUnit).Height;

						if (bandHeight > _maxBandHeight)
							bandHeight = Length.FromTwips(_maxBandHeight.ToTwips(), bandHeight.OriginalUnit);


						descriptor.SetHeight(descriptorHeight);
						bandGlyph.Band.SetHeight(bandHeight);
						// The list height follows from the new band total, including the report
						// item size.
						_designer.SynchronizeBandedListWithBands(false, true);
					}
					var hosts = _designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (hosts == null)
					{
						return false;
					}
					var parentDesigner = (hosts.GetDesigner(_designer.Component.Parent) as IReportItemCompositeDesigner)
					                     ?? glyph.ComponentDesigner.Parent as IReportItemCompositeDesigner;
					if (parentDesigner != null)
					{
						// The parent container receives the list's new bounds, so it can grow
						// around the list.
						parentDesigner.SetBounds(_designer.ConversionService.DisplayPointToDesignPointWithGridSpacing(_designer.Bounds.Location, _designer.ReportItem.Left.OriginalUnit),
							_designer.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(_designer.Bounds.Size, _designer.ReportItem.Width.OriginalUnit));
					}

					// True only when the height changed. A drag that keeps the same pixel height
					// does nothing.
					return true;
				}
				return false;
			}

			private Rectangle GetNewBounds(BandGlyph bandGlyph, Point location)
			{
				// The drag sets the height, with a floor at the larger of one sizing increment and
				// the band's content height.
				var minimalSizingIncrement = _designer.ReportDesigner.MinimalSizingIncrement;
				Rectangle newBounds = _trackingArea;
				int h = TrackingInfo.GetVerticalSizeChange(location);
				var minimalSize = _designer.ConversionService.ToDisplaySize(bandGlyph.MinimalSize.Width, bandGlyph.MinimalSize.Height);
				int minimalHeight = Math.Max(_designer.ConversionService.ToDisplayWidth(minimalSizingIncrement), minimalSize.Height);
				newBounds.Height = Math.Max(minimalHeight, newBounds.Height + h);

				var snapBounds = _designer.ConversionService.SnapToGrid(newBounds, true);

				// The grid-snapped height is used only if it is at least the floor plus one
				// increment. With a floor of 30, an increment of 10 and a snapped height of 40,
				// the snapped 40 is used.
				return (snapBounds.Height - _designer.ConversionService.ToDisplayHeight(minimalSizingIncrement) < minimalHeight) ? newBounds : snapBounds;
			}
			#endregion

			#region Fields

			private readonly BandedListDesigner _designer;
			private Rectangle _trackingArea;
			private Length _maxBandHeight;

			#endregion
		}

		/// <summary>
		/// Action List for the BandedListDesigner
		/// </summary>
		internal sealed class BandedListActionList : ContainerActionList
		{
			#region Fields

			/// <summary>
			/// The action list for the list, covering the smart panel items and the band, group,
			/// z-order and paste commands.
			/// </summary>
			private readonly BandedListComponent _bandedListComponent;
			private readonly BandedListDesigner _designer;

			#endregion

			#region Constructors

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="designer">the report designer to which this action list is being added</param>
			internal BandedListActionList(BandedListDesigner designer) : base(designer)
			{
				// A null designer leaves the action list empty. A designer without a wrapper is
				// refused with an exception.
				if (designer == null)
					return;

				_designer = designer;
				_bandedListComponent = designer.BandedListComponent;
				if (_bandedListComponent == null)
					throw new ArgumentException("designer");
			}

			#endregion

			#region Overrides

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The Appearance and Data headers always come first.
				var dic = new DesignerActionItemCollection();
				dic.Add(new DesignerActionHeaderItem("Appearance"));
				dic.Add(new DesignerActionHeaderItem("Data"));

				foreach (PropertyDescriptor pd in _designer.ShadowProperties.PropertyDescriptors)
				{
					if (IsDesignerProperty(pd, typeof(BandedListComponent))
						|| IsDesignerProperty(pd, typeof(BandedListDesigner))
						|| IsDesignerProperty(pd, typeof(CustomReportItem)))
					{
						// Properties declared on the designer target the designer. All others,
						// including those declared on CustomReportItem, target the wrapper.
						IComponent target = pd.ComponentType == typeof(BandedListDesigner) ? (IComponent)_designer : _designer.BandedListComponent;
						dic.Add(new DesignerActionPropertyItem(pd, target));
					}
				}

				InferCommandItems(this, dic);

				return dic;
			}

			#endregion

			#region UI Commands
			private CommandState UpdateChangeZindexStatus(int cookie)
			{
				// The command is always present, and is enabled only while something is selected
				// and a designer host exists.
				bool selected = (_designer.SelectionService != null && _designer.SelectionService.SelectionCount > 0 && DesignerHost != null);
				return new CommandState(true, selected);
			}

			[UICommand(GuidList.guidReportDesignerCmdSetString, (int)CommandId.BringToFront, "UpdateChangeZindexStatus")]
			private CommandStatus OnBringToFront(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				MoveInZorder(true);
				return CommandStatus.NoError;
			}

			[UICommand(GuidList.guidReportDesignerCmdSetString, (int)CommandId.SendToBack, "UpdateChangeZindexStatus")]
			private CommandStatus OnSendToBack(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				MoveInZorder(false);
				return CommandStatus.NoError;
			}

			private void MoveInZorder(bool front)
			{
				// Z-order works within the active band only. Without one, nothing happens.
				if ((_designer.ActiveBand == null) || (_designer.ActiveBand.Band == null))
					return;
				ReportItemCollection reportItems = _designer.ActiveBand.Band.ReportItems;

				if ((_designer.SelectionService == null) || (_designer.SelectionService.SelectionCount == 0) || (DesignerHost == null))
					return;

				ICollection selComps = _designer.SelectionService.GetSelectedComponents();
				DesignerTransaction trans = null;
				if (TransactionService != null)
				{
					// All the changes share one transaction, which commits only if at least one
					// item changed and is cancelled otherwise.
					trans = TransactionService.CreateTransaction(Guid.NewGuid().ToString());
				}
				bool started = false;
				try
				{
					foreach (object item in selComps)
					{
						ReportItem ri = item as ReportItem;
						// Only selected report items that have a parent are reordered.
						if ((ri != null) && (ri.Parent != null))
						{
							AdjustZorder(ri, reportItems, front);
							started = true;
						}
					}
					if (started)
					{
						// The band redraws its items in the new order, and the list body is
						// repainted.
						_designer.ActiveBand.Container.UpdateContainedReportItemsDisplay();
						_designer.BehaviorService.Invalidate(_designer.ControlGlyph.Bounds);
					}
				}
				finally
				{
					if (trans != null && started)
						trans.Commit();
					else if (trans != null)
						trans.Cancel();
				}
			}

			private void AdjustZorder(ReportItem item, ReportItemCollection reportItems, bool moveFront)
			{
				// Bringing to front: the item takes the current maximum z-index, or one above it
				// if another item shares its index. Sending to back: the item takes 0. An item
				// already at the target with a unique index is left alone.
				var hasItemsWithSameIndex = HasItemsWithSameIndex(item, reportItems);
				int zOrderIfMoveFront = 0;
				int initialItemZorder = item.ZIndex;
				if (moveFront)
				{
					zOrderIfMoveFront = GetNextZindex(reportItems) - 1;
					if (hasItemsWithSameIndex)
					{
						zOrderIfMoveFront++;
					}
					else if (item.ZIndex == zOrderIfMoveFront)
					{
						return;
					}
				}
				else if (item.ZIndex == 0 && !hasItemsWithSameIndex)
				{
					return;
				}

				for (int i = 0; i < reportItems.Count; i++)
				{
					PropertyDescriptor zProp = TypeDescriptor.GetProperties(reportItems[i].GetType())["ZIndex"];
					if (zProp != null)
					{
						if (reportItems[i] == item)
						{
							zProp.SetValue(item, moveFront ? zOrderIfMoveFront : 0);
						}
						else
						{
							if (moveFront)
							{
								// Without duplicates, items above the old index drop by one. For
								// z-indexes 0, 1, 2, 3, moving the item at 1 to the front gives 0,
								// 3, 1, 2.
								if (reportItems[i].ZIndex > initialItemZorder && !hasItemsWithSameIndex)
									zProp.SetValue(reportItems[i], reportItems[i].ZIndex - 1);
							}
							else
							{
								// Sending to back raises the items below the old index by one. For
								// z-indexes 0, 1, 2, 3, moving the item at 2 to the back gives 1,
								// 2, 0, 3.
								if (reportItems[i].ZIndex < initialItemZorder && !hasItemsWithSameIndex)
									zProp.SetValue(reportItems[i], reportItems[i].ZIndex + 1);
							}
						}
					}
				}
			}

			private bool HasItemsWithSameIndex(ReportItem item, ReportItemCollection reportItems)
			{
				if (item == null)
					return false;

				for (int i = 0; i < reportItems.Count; i++)
				{
					// True when any other item in the band has the same z-index.
					if (reportItems[i] != item && reportItems[i].ZIndex == item.ZIndex)
						return true;
				}
				return false;
			}

			private int GetNextZindex(ReportItemCollection reportItems)
			{
				// Returns one above the highest z-index, or 0 for an empty band. For z-indexes 0,
				// 3 and 1 it returns 4.
				int maxZindex = 0;

				for (int i = 0; i < reportItems.Count; i++)
				{
					if (reportItems[i] != null && reportItems[i].ZIndex >= maxZindex)
					{
						maxZindex = reportItems[i].ZIndex + 1;
					}
				}
				return maxZindex;
			}

			[UICommand(GuidList.guidReportDesignerCmdSetString, (int)CommandId.Paste, "UpdatePasteStatus")]
			private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				// Paste targets the active band and does nothing when no band is active.
				BandGlyph band = _designer.ActiveBand;
				if (band == null)
				{
					return CommandStatus.NoError;
				}

				_designer.StartTransaction();
				try
				{
					DeserializeClipboard(band);
				}
				finally
				{
					_designer.EndTransaction();
				}
				return CommandStatus.NoError;
			}

			private void DeserializeClipboard(BandGlyph band)
			{
				if (band == null)
					return;

				SerializedReportItemCollection serializedCollection;
				// The clipboard must hold a report item payload whose data is a non-empty
				// serialized item collection.
				if (DataObjectService == null || !DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(), DataObjectNavigator.Category.ReportItem))
					return;
				DataObjectNavigator navigator = DataObjectService.GetDataObjectNavigator(Clipboard.GetDataObject());
				if (navigator == null || navigator.ObjectType != typeof(SerializedReportItemCollection))
					return;
				serializedCollection = navigator.SerializedData as SerializedReportItemCollection;
				if (serializedCollection == null || serializedCollection.Count <= 0)
					return;

				var items = new List<ReportItem>();
				ReportItem primarySelection = null;
				int primarySelectionIndex = 0;

				for (int i = 0; i < serializedCollection.Count; ++i)
				{
					SerializedReportItem serializedItem = serializedCollection[i];
					// Each item is deserialized against the list as its container. Items that come
					// back null are dropped.
					ReportItem item = serializedItem.Deserialize((IRdlContainer)_designer.Component);
					if (serializedItem == serializedCollection.PrimarySelection)
					{
						primarySelection = item;
						primarySelectionIndex = i;
					}
					if (item != null)
						items.Add(item);
				}

				if (items.Count > 0)
				{
				    // The items are placed relative to the primary selection before they are added
				    // to the band.
				    PositionItems(items, primarySelectionIndex, band);
					foreach (ReportItem item in items)
						band.Container.Add(item);
					// The pasted items replace the selection, and the primary item is then marked
					// with a mouse-down selection.
					SelectionService.SetSelectedComponents(items, SelectionTypes.Replace);
					SelectionService.SetSelectedComponents(new[] { primarySelection }, SelectionTypes.MouseDown);
				}
			}

			protected override SizeF GetContainerSize(Glyph glyph)
			{
				SizeF baseSize = base.GetContainerSize(glyph);
				BandGlyph bandGlyph = (glyph as BandGlyph);
				if (bandGlyph == null)
					return baseSize;
				// For a band glyph, the container height is the band's height rather than the
				// list's.
				return new SizeF(baseSize.Width, bandGlyph.Band.Height.ToTwips());
			}

			protected override System.Collections.Generic.IEnumerable<ReportItem> GetContainerChildren(Glyph glyph)
			{
				var children = base.GetContainerChildren(glyph);
				BandGlyph bandGlyph = (glyph as BandGlyph);
				if (bandGlyph == null)
					return children;

				// For a band glyph, only that band's items count as the container's children.
				var glyphBandChldren = bandGlyph.Band.ReportItems;
				return glyphBandChldren;
			}

			[UICommand(GuidList.guidUICommandSetString, (int)CommandId.BandedListHeader, "UpdateHeaderStatus")]
			private CommandStatus OnHeader(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				using (new ComponentUpdate(_designer.Component))
				{
					// Toggles the list header. When a header is added, the taller list is fitted
					// back into its parent container.
					bool adjustLocation = _designer._bandedListComponent.Header == null;
					if (adjustLocation)
						_designer._bandedListComponent.CreateHeader();
					else
						_designer._bandedListComponent.DestroyHeader();
					_designer.SynchronizeBandedListWithBands(true, false);
					if (adjustLocation)
						AdjustForParentContainer();
				}

				return CommandStatus.NoError;
			}

			private CommandState UpdateHeaderStatus(int cookie)
			{
				bool viewed = _designer._bandedListComponent.Header != null;
				// Enabled while a detail or footer band exists, and shown as checked while a
				// header exists.
				return new CommandState((_designer._bandedListComponent.Detail != null || _designer._bandedListComponent.Footer != null), viewed);
			}

			[UICommand(GuidList.guidUICommandSetString, (int)CommandId.BandedListFooter, "UpdateFooterStatus")]
			private CommandStatus OnFooter(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				using (new ComponentUpdate(_designer.Component))
				{
					bool adjustLocation = _designer._bandedListComponent.Footer == null;
					if (adjustLocation)
						_designer._bandedListComponent.CreateFooter();
					else
						_designer._bandedListComponent.DestroyFooter();
					_designer.SynchronizeBandedListWithBands(true, false);
					if (adjustLocation)
						AdjustForParentContainer();
				}

				return CommandStatus.NoError;
			}

			private CommandState UpdateFooterStatus(int cookie)
			{
				bool viewed = _designer._bandedListComponent.Footer != null;
				// Enabled while a header or detail band exists, and shown as checked while a
				// footer exists.
				return new CommandState((_designer._bandedListComponent.Header != null || _designer._bandedListComponent.Detail != null), viewed);
			}

			[UICommand(GuidList.guidUICommandSetString, (int)CommandId.EditGroup, "UpdateEditGroupStatus")]
			private CommandStatus OnEditGroup(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				//Set up what page we want the smart panel to be opened to
				_designer.SmartPanelTarget = SmartPanelPage.Groups;
				var foundGroup = _designer.FindGroup(_designer.ActiveBand);
				var groupIndex = _bandedListComponent.Groups.IndexOf(foundGroup);
				_designer.SelectedGroupIndex = groupIndex;

				DesignerActionUIService actionUIService = null;
				if (Component != null && Component.Site != null)
				{
					actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
				}

				_designer.RemoveBandAdorners(true);
				_designer.RemoveBandedListAdorner(true);
				_designer.SelectionService.SetSelectedComponents(new IComponent[] { Component }, SelectionTypes.Replace);
				// The title and selection adorners are removed, the list is selected and the panel
				// is shown. Afterwards the adorners are recomputed and the page goes back to
				// HomePage.
				actionUIService.ShowUI(Component);
                //this may be a bit of a hack - opening the groups panel, makes changes to the groups object, which - does not notify anyone of the changes - there is no call
                //that seems to make it save down those changes - so this needs to be manually called.
                _designer.BandedListComponent.UpdateCustomReportItemAndNotify();
				_designer.UpdateAdorners();
				//Make sure we go back to the home page at the end of this
				_designer.SmartPanelTarget = SmartPanelPage.HomePage;
				return CommandStatus.NoError;
			}

			private CommandState UpdateEditGroupStatus(int cookie)
			{
				// Enabled only while the active band is a group header or footer.
				return new CommandState(_designer.IsGroupBand(_designer.ActiveBand));
			}

			[UICommand(GuidList.guidUICommandSetString, (int)CommandId.InsertGroup, "UpdateInsertGroupStatus")]
			internal CommandStatus OnInsertGroup(ICollection paramsIn, out ICollection paramsOut)
			{
				// With no non-empty int array, the command opens its own component update scope
				// and closes it in the finally block. A null parameter also means the command came
				// from the designer.
				bool temporaryComponent = paramsIn == null || !(paramsIn is int[]) || (paramsIn as int[]).Length == 0;
				bool fromDesigner = (paramsIn == null);
				paramsOut = null;

				if (_designer == null || _designer.ReportItem == null)
				{
					return CommandStatus.CreateExecutionError("Unknown error");
				}

				if (temporaryComponent)
					_designer.StartComponentUpdate();
				try
				{
					// The new group is appended, so Groups.Count minus 1 is its index.
					_bandedListComponent.CreateGroup();
					_designer.SynchronizeBandedListWithBands(true, false);
					AdjustForParentContainer();

					//open the group editing panel.
					if (fromDesigner)
					{
						_designer.SmartPanelTarget = SmartPanelPage.Groups;
						//Always edit the newly created group.
						_designer.SelectedGroupIndex = _bandedListComponent.Groups.Count - 1;

						DesignerActionUIService actionUIService = null;
						if (Component != null && Component.Site != null)
						{
							actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
						}

						_designer.RemoveBandAdorners(true);
						_designer.RemoveBandedListAdorner(true);
						_designer.SelectionService.SetSelectedComponents(new IComponent[] { Component }, SelectionTypes.Replace);
						actionUIService.ShowUI(Component);
						//this may be a bit of a hack - opening the groups panel, makes changes to the groups object, which - does not notify anyone of the changes - there is no call
						//that seems to make it save down those changes - so this needs to be manually called.
						_designer.BandedListComponent.UpdateCustomReportItemAndNotify();
						_designer.UpdateAdorners();
						_designer.SmartPanelTarget = SmartPanelPage.HomePage;
					}
				}
				finally
				{
					if (temporaryComponent)
						_designer.EndComponentUpdate();
				}

				return CommandStatus.NoError;
			}

			private CommandState UpdateInsertGroupStatus(int cookie)
			{
				return new CommandState(true);
			}

			[UICommand(GuidList.guidUICommandSetString, (int)CommandId.DeleteGroup, "UpdateDeleteGroupStatus")]
			private CommandStatus OnDeleteGroup(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (_designer == null || _designer.ReportItem == null)
					return CommandStatus.NoError;

				var groupsToRemove = new List<Group>();

				//1. Add the selected band glyph to the groups list
				Group group = _designer.FindGroup(_designer.ActiveBand);
				if (group != null && !groupsToRemove.Contains(group))
					groupsToRemove.Add(group);
				
				_designer.StartTransaction();
				_designer.DeleteGroups(groupsToRemove);
				_designer.EndTransaction();

				return CommandStatus.NoError;
			}

			private CommandState UpdateDeleteGroupStatus(int cookie)
			{
				return new CommandState(_designer.IsGroupBand(_designer.ActiveBand));
			}

			[UICommand(GuidList.guidUICommandSetString, CommandConstants.UIC_BandedListGroupHeader)]
			private CommandStatus OnGroupHeader(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				using (new ComponentUpdate(_designer.Component))
				{
					// Expects exactly one group index. An index past the last group does nothing.
					if (paramsIn == null || paramsIn.Count != 1)
						return CommandStatus.NoError;

					var index = (paramsIn as int[])[0];

					if ((_designer.BandedListComponent.Groups.Count - 1) < index)
						return CommandStatus.NoError;

					Group group = _designer.BandedListComponent.Groups[index];
					if (group == null)
						return CommandStatus.NoError;

					// Toggles that group's header, then resyncs the band records and the list
					// height.
					if (group.Header != null)
						group.DestroyHeader();
					else
						group.CreateHeader();

					_designer.SynchronizeBandedListWithBands(true, false);
				}

				return CommandStatus.NoError;
			}

			[UICommand(GuidList.guidUICommandSetString, CommandConstants.UIC_BandedListGroupFooter)]
			private CommandStatus OnGroupFooter(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				using (new ComponentUpdate(_designer.Component))
				{
					if (paramsIn == null || paramsIn.Count != 1)
						return CommandStatus.NoError;

					var index = (paramsIn as int[])[0];

					if ((_designer.BandedListComponent.Groups.Count - 1) < index)
						return CommandStatus.NoError;

					Group group = _designer.BandedListComponent.Groups[index];
					if (group == null)
						return CommandStatus.NoError;

					// Toggles that group's footer, in the same way as the header command.
					if (group.Footer != null)
						group.DestroyFooter();
					else
						group.CreateFooter();

					_designer.SynchronizeBandedListWithBands(true, false);
				}

				return CommandStatus.NoError;
			}

			[UICommand(GuidList.guidReportDesignerCmdSetString, (int)CommandId.PageView)]
			[UICommand(GuidList.guidUICommandSetString, CommandConstants.UIC_BandedListFilters, "UpdateGridItemsPropertiesStatus")]
			[UICommand(GuidList.guidReportDesignerCmdSetString, (int)CommandId.ResourceView)]
			private CommandStatus OnInvokeSmartPanels(ICollection paramsIn, out ICollection paramsOut)
			{
				CommandID id = PeekExecutionContext() as CommandID;
				paramsOut = null;

				if (_designer == null || _designer.ReportItem == null)
					return CommandStatus.NoError;

				// The page view and resource view commands open the home page, the filters command
				// opens the filters page, and any other command keeps the current target.
				if (id.ID == (int)CommandId.PageView || id.ID == (int)CommandId.ResourceView)
				{
					_designer.SmartPanelTarget = SmartPanelPage.HomePage;
				}
				else if (id.ID == CommandConstants.UIC_BandedListFilters)
				{
					_designer.SmartPanelTarget = SmartPanelPage.Filters;
				}

				if (Component != null && Component.Site != null)
				{
					_designer.RemoveBandAdorners(true);
					_designer.RemoveBandedListAdorner(true);
					var actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
					_designer.SelectionService.SetSelectedComponents(new IComponent[] {Component}, SelectionTypes.Replace);
					actionUIService.ShowUI(Component);
					_designer.BandedListComponent.UpdateCustomReportItemAndNotify();
					_designer.UpdateAdorners();
				}
				return CommandStatus.NoError;
			}

			[UICommand(GuidList.guidUICommandSetString, CommandConstants.UIC_BandedListDesignerUpdate)]
			private CommandStatus OnUpdate(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				//dirty hack to satisfy BandedList layout
				_designer.RebuildDesigner();

				return CommandStatus.NoError;
			}
			#endregion

			#region Implementation

			private void AdjustForParentContainer()
			{
				IDesignerHost hosts = _designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (hosts == null)
					return;

				IReportItemCompositeDesigner containerDesigner = hosts.GetDesigner(_designer.Component.Parent) as IReportItemCompositeDesigner;

				// A composite parent receives the list's bounds and handles the fitting.
				if (containerDesigner != null)
				{
					containerDesigner.SetBounds(_designer.ConversionService.DisplayPointToDesignPointWithGridSpacing(_designer.Bounds.Location, _designer.ReportItem.Left.OriginalUnit),
						_designer.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(_designer.Bounds.Size, _designer.ReportItem.Width.OriginalUnit));
				}
				else if (_designer.Component.Parent is Page)
				{
					var converter = _designer.ConversionService;
					var unit = _designer.ReportItem.Height.OriginalUnit;
					var reportDesigner = _designer.GetReportDesigner();
					var pageMargins = reportDesigner.Margins;
					var pageSize = reportDesigner.PageSizeInternal;

					// On a page, the list is measured against the printable height between the top
					// and bottom margins.
					int fullPageHeight = converter.ToDisplayHeight(pageSize.Height - pageMargins.Bottom - pageMargins.Top);
					int bottomMargin = converter.ToDisplayHeight(pageSize.Height - pageMargins.Bottom);
					int leftMargin = converter.ToDisplayWidth(pageMargins.Left);
					if (_designer.Bottom > bottomMargin)
					{
						if (_designer.Height < fullPageHeight)
						{
							// A list that runs past the bottom margin is moved up until its bottom
							// meets it. With a 9in printable height and a 3in list, the new top is
							// 6in.
							int movement = fullPageHeight - _designer.Height;
							_designer.SetShadowProperty("ComponentLocation", converter.DisplayPointToDesignPointWithGridSpacing(new Point(_designer.Left - leftMargin, movement), unit));
						}
						else
						{
							// A list taller than the printable area is moved to the top and cut to
							// the printable height.
							_designer.SetShadowProperty("ComponentLocation", converter.DisplayPointToDesignPointWithGridSpacing(new Point(_designer.Left - leftMargin, 0), unit));
							_designer.SetShadowProperty("ComponentSize", converter.DisplaySizeToDesignSizeWithGridSpacing(new Size(_designer.Width, fullPageHeight), unit));
						}
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// The per-band record: descriptor, height and pixel offset from the list's top. It is a
		/// struct, so changes must go through _bands[i] indexing, and the foreach loops in this
		/// file only read it.
		/// </summary>
		private struct BandInfo
		{
			internal int VerticalOffset
			{
				get
				{
					return _verticalOffset;
				}
				set
				{
					_verticalOffset = value;
				}
			}

			internal BandDescriptor BandDescriptor
			{
				get
				{
					return _bandDescriptor;
				}
				set
				{
					_bandDescriptor = value;
				}
			}

			internal Length Height
			{
				get
				{
					return _height;
				}
				set
				{
					_height = value;
				}
			}

			private int _verticalOffset;
			private BandDescriptor _bandDescriptor;
			private Length _height;
		}

		private SmartPanelPage SmartPanelTarget
		{
			get { return _smartPanelTarget; }
			set { _smartPanelTarget = value; }
		}

		/// <summary>
		/// The smart panel pages CreateWizard can open.
		/// </summary>
		enum SmartPanelPage
		{
			HomePage,
			Groups,
			Filters,
		}

		#endregion

		#region Groups Smart Panel

		/// <summary>
		/// The group the groups panel opens on. DeleteGroups keeps it within range.
		/// </summary>
		internal int SelectedGroupIndex { get; set; }
		#endregion	

		#region Editing Wizard Support

		public IWizardNavigator CreateWizard()
		{
			// The page is chosen by SmartPanelTarget, which the commands set just before they call
			// ShowUI.
			switch (SmartPanelTarget)
			{
				case SmartPanelPage.Groups:
					return SmartPanel.BandedListSmartPanelBuilder.BuildBandedListGroupsSmartPanel(this, SelectedGroupIndex);
				case SmartPanelPage.Filters:
					return SmartPanel.BandedListSmartPanelBuilder.BuildBandedListFiltersSmartPanel(this);
				default:
					return SmartPanel.BandedListSmartPanelBuilder.BuildMainSmartPanel(this);
			}
		}
		#endregion

		#region Support of Panes

		/// <summary>
		/// Method executed when the user want to delete some band groups.
		/// </summary>
		/// <param name="deleteIndexes">Indexes (const iterator) of the groups which are to be deleted</param>
		internal void DeleteGroups(IEnumerable<int> deleteIndexes)
		{
			// The groups are collected before any are destroyed, so all indexes refer to the
			// original list. Invalid indexes are logged and skipped.
			var removalList = new List<Group>();
			foreach (var i in deleteIndexes)
			{
				//inner check is useful for protection from the situation of the incorrect indexes on the list-UI-drill
				if ((i < 0) || (i >= BandedListComponent.Groups.Count))
				{
                    Trace.TraceError("OnDeleteGroups: Invalid group index");
				    continue;
				}
				if (i == SelectedGroupIndex)
				    SelectedGroupIndex = 0;	//added because we've just deleted the selected group so have no group open
				removalList.Add(BandedListComponent.Groups[i]);
			}
			DeleteGroups(removalList);
		}

		/// <summary>
		/// Method executed when the user want to delete some band groups.
		/// </summary>
		/// <param name="groupsToDelete">Collection of groups which are to be deleted</param>
		internal void DeleteGroups(IEnumerable<Group> groupsToDelete)
		{
			// Each group is destroyed, then the band records and list height are rebuilt once.
			foreach (Group g in groupsToDelete)
			{
				BandedListComponent.DestroyGroup(g);
			}
			SynchronizeBandedListWithBands(true, false);
			// Clamps the selection to the last group. It becomes -1 when no groups are left.
			if (SelectedGroupIndex >= BandedListComponent.Groups.Count)
			    SelectedGroupIndex = BandedListComponent.Groups.Count - 1;
		}

		#endregion

		#region Validation

		public ValidationEntry[] Validate(ValidationContext context)
		{
			List<ValidationEntry> entries = new List<ValidationEntry>();
			// A missing dataset is an error. A name that is not in the context's DataSetNames
			// collection is also an error.
			if (String.IsNullOrEmpty(DataSetName))
			{
				string message = String.Format(CommonResources.DataRegionMustSpecifyDataSet, Component.Name);
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			else if (context.ContextualInformation.Contains("DataSetNames"))
			{
				var dataSetNames = context.ContextualInformation["DataSetNames"] as StringCollection;
				if (dataSetNames != null && !dataSetNames.Contains(DataSetName))
				{
					var message = string.Format(CommonResources.InvalidDataSetName, DataSetName);
					entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
				}
			}

			if (Utils.IsFplReport(Component))
			{
				// Page breaks in reports where Utils.IsFplReport is true produce an information
				// entry.
				if(PageBreakAtEnd || PageBreakAtStart)
				{
					string message = String.Format(CommonResources.PageBreaksIgnored, Component.Type, Component.Name);
					entries.Add(new ValidationEntry(Severity.Information, message, null, this));
				}
			}
			ValidateBandExpressions(BandedListComponent.Header, entries);
			ValidateBandExpressions(BandedListComponent.Footer, entries);

			// When groups exist, their bands are checked and the detail band is not. Without
			// groups, the detail band is checked directly.
			if (BandedListComponent.Groups != null && BandedListComponent.Groups.Count > 0)
				ValidateGroups(BandedListComponent.Groups, entries);
			else if (BandedListComponent.Detail != null)
				ValidateBandExpressions(BandedListComponent.Detail, entries);
			return entries.ToArray();
		}

		private void ValidateGroups(GroupCollection groups, List<ValidationEntry> entries)
		{
			if (groups == null || groups.Count == 0)
				return;

			foreach (Group group in groups)
			{
				// Each group's header and footer bands are checked, together with its Parent,
				// Label and Hidden expressions.
				ValidateBandExpressions(group.Header, entries);
				ValidateBandExpressions(group.Footer, entries);
				CheckIfExpressionIsBad(group.Parent, entries, group.Name + ".Parent", ReportItem);
				CheckIfExpressionIsBad(group.Label, entries, group.Name + ".Label", ReportItem);
				CheckIfExpressionIsBad(group.Visibility.Hidden, entries, group.Name + ".Hidden", ReportItem);
			}
		}

		private static void CheckIfExpressionIsBad(ExpressionInfo expression, List<ValidationEntry> entries, string propertyName, IReportComponent ownerComponent)
		{
			if(ownerComponent == null)
				return;
			// Page number and total pages references are errors unless the owner sits inside a
			// PageHeaderFooter. The owner passed in is the list's report item, so the entry names
			// the list.
			if (expression != null && !IsHostInType(ownerComponent, typeof(PageHeaderFooter)))
			{
				if (expression.Expression.Contains("Globals!PageNumber") || expression.Expression.Contains("Globals!TotalPages"))
				{
					var item = ownerComponent as ReportItem;
					if (item != null)
					{
						var message = string.Format(CommonResources.InvalidUsingPageNumberReference, propertyName, item.GetType().Name, item.Name);
						entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), ownerComponent));
					}

				}
			}
		}

		private static bool IsHostInType(IReportComponent parent, Type type)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));
			if (parent == null)
				return false;
			// Walks up the Parent chain using an exact type match. Subclasses of the type do not
			// count.
			if (parent.GetType() == type)
				return true;
			var parentOfParent = parent.Parent;
			return parentOfParent != null && IsHostInType(parentOfParent, type);
		}

		private void ValidateBandExpressions(Band band, ICollection<ValidationEntry> entries)
		{
			if (band == null)
				return;
			// Only reports where Utils.IsFplReport is true produce entries here: one information
			// entry each for CanGrow and for CanShrink on the band.
			if(Utils.IsFplReport(Component))
			{
				if(band.CanGrow)
				{
					string message = String.Format(CommonResources.FplTextBoxHasCanGrowSet, band.Name);
					entries.Add(new ValidationEntry(Severity.Information, message, null, this));
				}
				if(band.CanShrink)
				{
					string message = String.Format(CommonResources.FplTextBoxHasCanGrowSet, band.Name);
					entries.Add(new ValidationEntry(Severity.Information, message, null, this));
				}
			}
		}

		#endregion

		#region IComponentUpdateProvider Members

		ComponentUpdate IComponentUpdateProvider.ComponentUpdate
		{
			// The scope that OnInsertGroup opens when it has no index array. It is null at other
			// times.
			get { return _componentUpdate; }
		}

		private ComponentUpdate _componentUpdate;

		private void StartComponentUpdate()
		{
			_componentUpdate = new ComponentUpdate(Component);
		}

		private void EndComponentUpdate()
		{
			_componentUpdate.Dispose();
			_componentUpdate = null;
		}

        #endregion
	}
}
