using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	public abstract class ReportItemContainerDesigner : ReportItemDesigner, IReportItemContainerDesigner
	{
		ReportItemDesignerCollection designerContainer;

		#region Controlling

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			// The child designer collection must exist before UpdateVisuals runs, and it depends
			// on base initialization having set ReportItem.
			this.designerContainer = new ReportItemDesignerCollection(this, this.RdlContainer);
			this.designerContainer.UpdateVisuals();
		}

		protected virtual IRdlContainer RdlContainer
		{
			// This is null when the report item does not implement IRdlContainer.
			get { return ReportItem as IRdlContainer; }
		}

		ReportItemDesignerCollection IReportItemContainerDesigner.Designers
		{
			get { return this.Designers; }
		}

		internal ReportItemDesignerCollection Designers
		{
			get { return this.designerContainer; }
		}

		bool IReportItemCompositeDesigner.Add(ReportItem reportItem, DesignPoint location)
		{
			return this.Designers.Add(reportItem, location);
		}

		public ReportItem Add(Type reportItemType)
		{
			return this.Designers.Add(reportItemType);
		}

		public virtual ReportItem Add(Type designerType, DesignPoint location, DesignSize size)
		{
			return this.Designers.Add(designerType, location, size);
		}

		public bool Delete(ReportItem item)
		{
			return this.Designers.Remove(item);
		}

		/// <summary>
		/// Returns true if the ReportItemDesigner contains specified designer.
		/// </summary>
		/// <param name="itemDesigner"></param>
		/// <returns></returns>
		public bool Contains(ReportItemDesigner itemDesigner)
		{
			return this.Designers.Contains(itemDesigner);
		}

		internal DesignSize Resize(ReportItem item)
		{
			return this.Designers.Resize(item);
		}

		#endregion

		#region Composition

		protected virtual bool CanAccept(Type type)
		{
			return this.CanAcceptType(type.Name);
		}

		internal virtual bool CanAcceptType(string typeName)
		{
			// By default every type name is accepted. Subclasses narrow this, for example to stop
			// nesting.
			return true;
		}

		public virtual CompositionCapabilities CanAccept(object data)
		{
			var host = GetDesignerHost();
			// If there is no data or no designer host, the drop is refused. Content placeholders
			// are refused when the host does not allow them in this container.
			if (data == null || host == null || Utils.DataContainsContentPlaceHolder(host, data) && !Utils.CanAcceptContentPlaceHolders(host, this))
				return new CompositionCapabilities(false);
			if (data is Type)
				return new CompositionCapabilities(CanAccept((Type)data));
			//this and the following checking is necessary to prevent nested sub reports
			if (data is GrapeCity.QuaveRen.Design.ReportsLibrary.PageReportItem)
				return new CompositionCapabilities(CanAcceptType(((GrapeCity.QuaveRen.Design.ReportsLibrary.PageReportItem)data).Type));
			var dataNavigator = data as DataObjectNavigator;
			if (dataNavigator != null)
			{
				if (dataNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
				{
					if (!this.CanAcceptType(((GrapeCity.QuaveRen.Design.ReportsLibrary.PageReportItem)dataNavigator.SerializedData).Type))
						return new CompositionCapabilities(false);
				}
				if (dataNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
				{
					var type = dataNavigator.ObjectType;
					if (!this.CanAccept(type))
						return new CompositionCapabilities(false);
				}
				var glyphs = dataNavigator.GetObject() as GlyphCollection;
				// Every dragged glyph component must be an acceptable type. A single refused
				// component blocks the whole drop.
				if (glyphs != null && glyphs.Count > 0 && glyphs.OfType<Glyph>().Any(g => g.Component != null && !this.CanAccept(g.Component.GetType())))
					return new CompositionCapabilities(false);
			}
			// Once all of these type filters pass, the designer collection makes the final
			// decision.
			return this.Designers.CanAccept(data);
		}

		public virtual CompositionCapabilities CanAccept(System.Drawing.Point point, object data)
		{
			if (CanAccept(data))
			{
				var dataNavigator = data as DataObjectNavigator;
				if (dataNavigator != null)
				{
					var glyphs = dataNavigator.GetObject() as GlyphCollection;
					if (glyphs == null)
						return new CompositionCapabilities(true);
					// A drop of several glyphs, or one glyph with no component, is accepted
					// without a size check, because only a single known item has a size to
					// compare.
					if (glyphs.Count > 1 || glyphs[0] == null || glyphs[0].Component == null)
					{
						return new CompositionCapabilities(true);
					}
					var item = glyphs[0].Component as ReportItem;
					// GetDesignerHost is called without a null check. The host was already checked
					// inside CanAccept(data), and that call returned true.
					var designer = GetDesignerHost().GetDesigner(item) as ReportItemDesigner;
					if (designer != null)
					{
						// The dragged item has to fit within MaximalSize in both dimensions.
						// Inside a grid parent this is the current size of the container.
						return new CompositionCapabilities(
							designer.ComponentWidth <= this.MaximalSize.Width
							&& designer.ComponentHeight <= this.MaximalSize.Height);
					}
				}
			}
			return new CompositionCapabilities(false);
		}

		#endregion

		#region Sizing

		/// <summary>
		/// Validates bounds for each containee item
		/// </summary>
		public virtual void ValidateBounds()
		{
			Designers.ValidateBounds();
		}

		/// <summary>
		/// Sets location and/or size for the container report item
		/// </summary>
		/// <param name="location"></param>
		/// <param name="size"></param>
		public virtual void SetBounds(DesignPoint location, DesignSize size)
		{
			Designers.EnsureBounds(location, size);
		}

		/// <summary>
		/// Sets child item bounds and notifies parent container about the child item bounds update(so that the container can do re-layout, update own bounds, etc)
		/// </summary>
		/// <param name="childItem"></param>
		/// <param name="location"></param>
		/// <param name="size"></param>
		public virtual void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
		{
			Designers.NotifyChildBoundsUpdate(childItem, location, size);
		}

		#endregion

		#region Items transfer

		/// <summary>
		/// Transfers items from the collection into the container with offset specified
		/// </summary>
		/// <param name="reportItems"></param>
		/// <param name="offset"></param>
		/// <param name="move"></param>
		/// <returns></returns>
		public virtual bool TransferItems(GrapeCity.QuaveRen.PageReportModel.ReportItemCollection reportItems, Point offset, bool move)
		{
			return Designers.TransferItems(reportItems, offset, move);
		}

		/// <summary>
		/// Does the container return the designer position in the container coordinate system
		/// (usually, it supposed item desginer and containee item desginer positions are in the same coordinate system
		/// so only offset is a difference between these coorinate systems and thus will be easy retrieved by the container)
		/// </summary>
		/// <param name="item"></param>
		/// <param name="containerOffset"></param>
		/// <returns></returns>
		public virtual Point GetDesignerPosition(ReportItem item, out Point containerOffset)
		{
			return Designers.GetDesignerPosition(item, out containerOffset);
		}

		/// <summary>
		/// Does the container return the item position in the container coordinate system
		/// (usually, that is identical to the designer psition so the container can reload default implemented in ReportItemDesignerCollection)
		/// </summary>
		/// <param name="item"></param>
		/// <param name="containerOffset"></param>
		/// <returns></returns>
		public virtual Point GetComponentPosition(ReportItem item, out Point containerOffset)
		{
			return Designers.GetComponentPosition(item, out containerOffset);
		}

		/// <summary>
		/// Notifies the container that the item changed its size and/or location so its designer can do proper positioning in the container 
		/// </summary>
		/// <param name="item"></param>
		/// <param name="updateLocation"></param>
		/// <param name="updateSize"></param>
		public virtual void RePositionInContainer(ReportItem item, bool updateLocation, bool updateSize)
		{
			Designers.RePositionInContainer(item, updateLocation, updateSize);
		}

		/// <summary>
		/// Notifies the container that the item oldInstance is replaced by is newInstance item, so its designer needs updating accordingly
		/// </summary>
		/// <param name="oldInstance"></param>
		/// <param name="newInstance"></param>
		public virtual void ReplaceItem(ReportItem oldInstance, ReportItem newInstance)
		{
			var designer = Utils.GetFplDesigner(this as Control);
			if (designer != null && oldInstance != null && newInstance != null)
			{
				var oldRemoveFlag = designer.RemoveAllResources;
				// Resources are removed for the old item only when the replacement differs in type
				// or name, so a same-type, same-name swap keeps the resources it shares. The
				// previous flag is put back afterwards.
				designer.RemoveAllResources = oldInstance.GetType() != newInstance.GetType()
					|| oldInstance.Name != newInstance.Name;
				Designers.ReplaceItem(oldInstance, newInstance);
				// The flag is restored only if ReplaceItem returns normally. An exception thrown
				// there leaves the override in place.
				designer.RemoveAllResources = oldRemoveFlag;
			}
			else
				Designers.ReplaceItem(oldInstance, newInstance);
		}

		#endregion

		#region Limited size capabilities

		/// <summary>
		/// Retrieves the minimal size the designer can have
		/// </summary>
		/// <returns></returns>
		protected internal override DesignSize MinimalSize
		{
			get
			{
				// An empty container has no minimum, and it returns a default DesignSize.
				if (this.Designers.Count == 0)
					return new DesignSize();
				// The minimum size is the farthest right and bottom edge reached by any child. For
				// example, a child at left 1in with width 2in needs a width of 3in. Each edge is
				// converted through twips into the default unit.
				Length contentRight = DesignerCultureService.ZeroLength;
				Length contentBottom = DesignerCultureService.ZeroLength;
				foreach (var containedItemDesigner in Designers)
				{
					ReportItemDesigner litem = containedItemDesigner as ReportItemDesigner;
					if (litem != null)
					{
						var right = litem.ComponentLeft + litem.ComponentWidth;
						if (right > contentRight)
							contentRight = Length.FromTwips(right.ToTwips(), DesignerCultureService.DefaultLengthUnit);
						var bottom = litem.ComponentTop + litem.ComponentHeight;
						if (bottom > contentBottom)
							contentBottom = Length.FromTwips(bottom.ToTwips(), DesignerCultureService.DefaultLengthUnit);
					}
				}
				return new DesignSize(contentRight, contentBottom);
			}
		}

		/// <summary>
		/// Retrieves the maximal size the designer can have
		/// </summary>
		/// <returns></returns>
		protected internal override DesignSize MaximalSize
		{
			get
			{
				//for the items in the pivot and in the table containers should not be resized
				if (IsParentGrid)
					return new DesignSize(this.ComponentWidth, this.ComponentHeight);
				else
					return base.MaximalSize;
			}
		}

		#endregion

		#region Body glyph

		ContainerReportItemBodyGlyph controlGlyph;
		public override Glyph ControlGlyph
		{
			// The glyph is created lazily on first use and then reused for the life of the
			// designer.
			get { return controlGlyph ?? (controlGlyph = new ContainerReportItemBodyGlyph(this)); }
		}

		internal class ContainerReportItemBodyGlyph : ControlBodyGlyph
		{
			private readonly ReportItemContainerDesigner _designer;
			private readonly ContainerBehavior behavior;

			public ContainerReportItemBodyGlyph(ReportItemContainerDesigner designer)
				: base(designer.BehaviorService, designer, null)
			{
				behavior = new ContainerBehavior();
				_designer = designer;
			}

			protected ConversionService ConversionService
			{
				get { return _designer.ConversionService; }
			}

			public override void Paint(PaintEventArgs pe)
			{
				// A selection-only pass paints just the base glyph and skips the background and
				// grid.
				if (PaintSelectionOnly(pe))
				{
					base.Paint(pe);
					return;
				}

				_designer.UpdateBackgroundCache(pe.Graphics, this.Bounds);

				Rectangle cliprect = Utils.MakeClientRect(pe.ClipRectangle, _designer.BorderStyles);

				System.Drawing.Drawing2D.GraphicsPath clipPath = Utils.GetClipPathForDesigner(_designer, pe.Graphics, cliprect);
				GraphicsState graphicsState = null;
				// With a clip path, the area outside the path is first filled with the parent's
				// look. The graphics state is then saved so that the clip can be undone after the
				// fill.
				if (clipPath != null)
				{
					if (_designer.BodyDesigner.DesignBackgroundImage != null && _designer.IsTransparentParent)
						Utils.FillBackgroundThroughRectangle(pe.Graphics, _designer.BodyDesigner.DesignBackgroundImage, pe.ClipRectangle, ControlBounds);
					else
						pe.Graphics.FillRectangle(GetBrushWithFallback(_designer.Parent), pe.ClipRectangle);

					if (_designer.DesignBackgroundImage != null)
						Utils.FillBackgroundThroughRectangle(pe.Graphics, _designer.DesignBackgroundImage, pe.ClipRectangle, Bounds);
					graphicsState = pe.Graphics.Save();
					pe.Graphics.SetClip(clipPath);
				}

				// The fill covers the client rect inside the clip when there is a clip path, and
				// the whole control bounds otherwise.
				pe.Graphics.FillRectangle(BackgroundBrush, clipPath != null ? cliprect : ControlBounds);

				if (_designer.BodyDesigner.DesignBackgroundImage != null && _designer.IsTransparentParent)
					Utils.FillBackgroundThroughRectangle(pe.Graphics, _designer.BodyDesigner.DesignBackgroundImage, pe.ClipRectangle, ControlBounds);
				else
					pe.Graphics.FillRectangle(GetParentBrush(_designer), pe.ClipRectangle);

				if (_designer.DesignBackgroundImage != null)
					Utils.FillBackgroundThroughRectangle(pe.Graphics, _designer.DesignBackgroundImage, pe.ClipRectangle, Bounds);

				// The clip has to be removed before the grid and selection are drawn, so that they
				// are not cut off by the path.
				if (graphicsState != null)
					pe.Graphics.Restore(graphicsState);

				if (_designer.ReportDesigner.DrawGrid)
				{
					GraphicsState gridState = pe.Graphics.Save();
					try
					{
						// The grid is drawn in coordinates local to the glyph, starting at 0,0, so
						// the transform is moved to the glyph origin. The saved state undoes the
						// transform even if drawing throws.
						pe.Graphics.TranslateTransform(this.Bounds.Left, this.Bounds.Top);
						Utils.DrawGrid(
							pe.Graphics,
							new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height),
							_designer.ReportDesigner,
							Utils.GetBackgroundColor(_designer),
							ConversionService,
							false);
					}
					finally
					{
						pe.Graphics.Restore(gridState);
					}
				}

				// Base painting runs last, so the selection adornments appear on top of the
				// background and grid.
				base.Paint(pe);
			}

			private static Brush GetBrushWithFallback(ReportComponentDesigner itemDesigner)
			{
				// When the parent has no brush of its own, the search goes to the nearest ancestor
				// that is not transparent.
				var brush = itemDesigner?.BackgroundBrush;
				return brush ?? GetParentBrush(itemDesigner);
			}

			private static Brush GetParentBrush(ReportComponentDesigner itemDesigner)
			{
				// The search climbs past transparent ancestors and stops at the first opaque
				// designer or section. Without a brush it uses SystemBrushes.Window, which is also
				// the result when there is no ancestor.
				while (itemDesigner != null)
				{
					if (itemDesigner is SectionDesigner)
					{
						return itemDesigner.BackgroundBrush ?? SystemBrushes.Window;
					}
					if (itemDesigner.IsTransparent)
						itemDesigner = itemDesigner.Parent;
					else
						return  itemDesigner.BackgroundBrush ?? SystemBrushes.Window;
				}
				return SystemBrushes.Window;
			}

			/// <summary>
			/// Returns the container behavior for this report item
			/// </summary>
			public override GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Behavior Behavior
			{
				get { return behavior; }
			}

			internal override IEnumerable<Glyph> GetAllSnapGlyphs()
			{
				// Snap glyphs include the glyphs of every child, taken recursively, along with
				// this glyph's own. If there is no collection, the result is empty.
				return _designer.Designers?.Cast<ReportItemDesigner>()
					.SelectMany(d => d.ControlGlyph.GetAllSnapGlyphs()).Concat(base.GetAllSnapGlyphs()) 
				    ?? Enumerable.Empty<Glyph>();
			}
		}

		#endregion

		#region Event handling

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// The component is refreshed when either it or its style designer changes. The change
			// counts as a style change only when a member is named on the style designer.
			if (e != null && (e.Component == this.Component || this.IsComponentStyleDesigner(e.Component)))
			{

				var styleChanged = (e.Member != null && IsComponentStyleDesigner(e.Component));
				UpdateComponent(styleChanged);
			}
			// A stylesheet change matters only when the item uses a named style. In that case the
			// computed style is invalidated before the refresh.
			if (e != null && e.Component is StyleSheetDesigner && HasStyleName())
			{
				if (StyleDesigner != null)
					StyleDesigner.InvalidateComputedStyle();
				UpdateComponent(true);
			}
			base.OnComponentChanged(sender, e);
		}

		protected override void OnScaleChanged(object sender, EventArgs e)
		{
			// The collection can be null after Dispose, so scale events that arrive late are
			// ignored.
			if (this.designerContainer != null)
				this.designerContainer.UpdateContainedItemVisuals();
			base.OnScaleChanged(sender, e);
		}

		void UpdateComponent(bool styleChanged)
		{
			if (styleChanged)
				_styleChanged = true;
			SetBackgroundCacheDirty();
		}

		#endregion

		#region IDisposable

		bool isDisposed;

		protected override void Dispose(bool disposing)
		{
			// Dispose runs only once. The base Dispose is still called even if disposing the
			// collection throws.
			if (isDisposed)
				return;
			try
			{
				if (disposing)
				{
					if (designerContainer != null)
					{
						designerContainer.Dispose();
						designerContainer = null;
					}
				}
				isDisposed = true;
			}
			finally
			{

				base.Dispose(disposing);
			}
		}

		#endregion
	}
}
