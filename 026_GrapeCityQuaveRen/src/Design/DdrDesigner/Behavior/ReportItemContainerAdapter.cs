/*
 * Keeps a container designer's ReportItemCollection and its child designer controls in step. Add,
 * Insert and Delete change the collection, with layout-change vetoes, z-index assignment and
 * selection updates. Collection events grow the container, notify listeners and call
 * UpdateVisuals, which rebuilds the child designers and then sizes and places them. Services are
 * looked up lazily through the container item's site, and the bounds helpers measure the children
 * in pixels or in report lengths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using Action = System.Action;
using Container = System.ComponentModel.Container;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	public class ReportItemContainerAdapter : IDisposable
	{
		private readonly ReportItemCollection _itemCollection;
		private readonly ReportItemDesigner _designer;
		private readonly IContainer _designersContainer;
		private bool _isDisposed;

		/// <summary>
		/// The matching properties fill these on first use; a lookup that returns null is retried
		/// on the next access.
		/// </summary>
		private IDesignerHost _host;
		private ICoreSelectionTrackService _selectionService;
		private BehaviorService _behaviorService;
		private CoreNotificationService _notificationService;
		private UndoService _undoService;
		private IARDesignerService _eudService;

		/// <summary>
		/// The designer's report item must already be sited, since every service lookup goes
		/// through that site. Events are attached before the first UpdateVisuals, and an empty
		/// collection skips that initial build.
		/// </summary>
		public ReportItemContainerAdapter(ReportItemDesigner designer, ReportItemCollection itemCollection)
		{
			if (itemCollection == null)
				throw new ArgumentNullException(nameof(itemCollection));
			if (designer?.ReportItem?.Site == null)
				throw new ArgumentException(@"Invalid designer", nameof(designer));

			_itemCollection = itemCollection;
			_designer = designer;
			_designersContainer = new Container();
			_isDisposed = false;

			AttachEvents();

			if (_itemCollection.Count > 0)
				UpdateVisuals();
		}

		internal ReportItemCollection ReportItems => _itemCollection;

		/// <summary>
		/// Null and report-data navigators are refused. ReportItem and Type values go to the
		/// protected overloads, a report-item navigator is judged by its ObjectType, and a glyph
		/// collection passes only if every glyph's component passes this same check. Anything else
		/// is refused.
		/// </summary>
		public bool CanAccept(object data)
		{
			if (data == null)
				return (bool)new CompositionCapabilities(false);

			var itemNavigator = data as DataObjectNavigator;
			if (itemNavigator?.ObjectCategory == DataObjectNavigator.Category.ReportData)
				return (bool)new CompositionCapabilities(false);

			if (data is ReportItem)
				return (bool)new CompositionCapabilities(CanAccept(data as ReportItem));

			if (data is Type)
				return (bool)new CompositionCapabilities(CanAccept(data as Type));

			if (itemNavigator != null)
			{
				if (itemNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
					return (bool)new CompositionCapabilities(CanAccept(itemNavigator.ObjectType));

				if (itemNavigator.GetObject() is GlyphCollection glyphs)
				{
					foreach (Glyph glyph in glyphs)
					{
						// The component is cast to object so it comes back through this method,
						// and a component that is not a ReportItem ends up false. An empty glyph
						// collection yields true.
						if ((glyph.Component == null) || !CanAccept((object)glyph.Component))
							return (bool)new CompositionCapabilities(false);
					}
					return (bool)new CompositionCapabilities(true);
				}
			}
			return (bool)new CompositionCapabilities(false);
		}

		internal bool Add(ReportItem component, DesignPoint location)
		{
			return Add(component, location, new DesignSize(component.Width, component.Height));
		}

		/// <summary>
		/// Creates the item through the host and places it with designer defaults initialized.
		/// Returns null when creation fails or the private Add refuses the item.
		/// </summary>
		public ReportItem Add(Type reportItemType, DesignPoint location, DesignSize size)
		{
			if (Host == null)
				throw new InvalidOperationException(@"Invalid IDesignerHost");

			var reportItem = Utils.CreateReportItem(Host, reportItemType);
			if (reportItem == null)
				return null;

			return Add(reportItem, location, size, true) ? reportItem : null;
		}

		internal virtual void FixLocationAndSize(ref DesignPoint location, ref DesignSize size, ReportItem component)
		{
		}

		/// <summary>
		/// Unlike the Add overloads that take a location, this one raises no layout notifications
		/// and leaves the selection alone. It only appends the item with the next z-index.
		/// </summary>
		public bool Add(ReportItem item)
		{
			return Insert(item, null);
		}

		/// <summary>
		/// A duplicate is refused with a trace message. Without zIndex, the item gets the next
		/// z-index and is appended. With zIndex, its own ZIndex is left untouched and it goes after
		/// the leading items with a smaller ZIndex: ZIndexes 1, 3, 5 with zIndex 4 give index 2.
		/// </summary>
		internal bool Insert(ReportItem item, int? zIndex)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			if (_itemCollection.Contains(item))
			{
				Trace.TraceError(@"Collection already contains the specified item");
				return false;
			}

			if (!zIndex.HasValue)
			{
				int newZindex;
				// GetNextZindex is at least 1, so this test only fails when the highest ZIndex is
				// int.MaxValue and the unchecked +1 wraps negative; the item then keeps its own
				// ZIndex.
				if ((newZindex = GetNextZindex()) > 0)
					item.ZIndex = newZindex;
				_itemCollection.Add(item);
			}
			else
			{
				var index = _itemCollection.TakeWhile(it => it.ZIndex < zIndex)
					.Count();
				_itemCollection.Insert(index, item);
			}

			return true;
		}

		public bool Delete(ReportItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			if (!_itemCollection.Contains(item))
			{
				Trace.TraceError(@"Remove failed: Item '{0}' is not in report items collection", item);
				return false;
			}

			// The parent designer comes from the item's designer, or else from the designer of
			// item.Parent. With neither, the method returns false before anything is removed.
			var itemDesigner = Host.GetDesigner(item) as ReportItemDesigner;
			ReportComponentDesigner parentDesigner = null;
			if (itemDesigner == null || (parentDesigner = itemDesigner.Parent) == null)
			{
				if (item.Parent != null)
					parentDesigner = Host.GetDesigner((IComponent)item.Parent) as ReportItemDesigner;
				if (parentDesigner == null)
					return false;
			}

			if (!RaiseLayoutChanging(LayoutChangeType.ControlDelete, item.Name, null))
				return false;

			// The outline is measured before Remove, because removal raises ItemRemoved and
			// UpdateVisuals then drops the item's designer from the container.
			var itemOutline = BehaviorService?.GetAllGlyphsOutline(itemDesigner) ?? new Rectangle();
			var itemIndex = _itemCollection.IndexOf(item);
			_itemCollection.Remove(item);

			RaiseLayoutChanged(LayoutChangeType.ControlDelete);

			if (BehaviorService != null)
			{
				// The repaint covers the old item outline joined with the parent's clip bounds,
				// grown by the selection frame size so the frame drawn around it is cleared too.
				itemOutline = Rectangle.Union(itemOutline, parentDesigner.ControlGlyph.ClipBounds);
				itemOutline.Inflate(ControlBodyGlyph.SelectionFrameSize);
				BehaviorService.Invalidate(itemOutline);
			}

			// Selects the item that moved into the freed slot, or the new last item: deleting
			// index 2 of three items gives Min(2, 1) = 1. An emptied collection or an inactive
			// item leaves the selection as it is.
			itemIndex = Math.Min(itemIndex, _itemCollection.Count - 1);
			var nextSelectedItem = _itemCollection.Count > 0 ? _itemCollection[itemIndex] : null;
			if (SelectionService != null && nextSelectedItem != null && Utils.IsActiveItem(nextSelectedItem))
				SelectionService.SetSelectedComponents(new object[] { nextSelectedItem }, SelectionTypes.Replace);

			return true;
		}

		private IARDesignerService EudService => _eudService ??
		    (_eudService = Host.GetService(typeof(IARDesignerService)) as IARDesignerService);

		/// <summary>
		/// The steps run in order: acceptance, a layout-changing veto through _designer, then the
		/// component's designer, which must already exist in the host. Next come size, hook,
		/// bounds, z-index and optional defaults, then the collection add and the selection.
		/// </summary>
		private bool Add(ReportItem component, DesignPoint location, DesignSize size, bool initializeDesigner = false)
		{
			if (!CanAccept(component))
				return false;

			if (!_designer.RaiseLayoutChanging(LayoutChangeType.ControlAdd, component.Name, component, null))
				return false;

			var componentDesigner = Host.GetDesigner(component) as ReportItemDesigner;
			if (componentDesigner == null)
				return false;

			if (size == DesignSize.Empty)
			{
				size = componentDesigner.GetPreferableComponentSize();
				size = Utils.RestrictAtMaxSize(size, _designer.MaximalSize);
			}

			FixLocationAndSize(ref location, ref size, component);
			component.Left = location.Left;
			component.Top = location.Top;
			component.Width = size.Width;
			component.Height = size.Height;
			int newZindex;
			if ((newZindex = GetNextZindex()) > 0)
				component.ZIndex = newZindex;

			if (initializeDesigner)
				componentDesigner.InitializeComponentDefaults();

			// Adding raises ItemAdded, whose handler grows the container to fit and rebuilds the
			// child designers before the layout-changed event and the selection below.
			_itemCollection.Add(component);
			_designer.RaiseLayoutChanged(LayoutChangeType.ControlAdd);

			componentDesigner.Select();

			if (SelectionService != null)
				SelectionService.SetSelectedComponents(new IComponent[] { component }, SelectionTypes.Replace);

			if (BehaviorService != null)
				BehaviorService.Invalidate(componentDesigner.ControlGlyph.ClipBounds);

			return true;
		}

		/// <summary>
		/// Returns whether the change may go on. cancel starts true and the EUD service may change
		/// it through ref; without an EUD service the result is true.
		/// </summary>
		private bool RaiseLayoutChanging(LayoutChangeType changeType, string name, object value)
		{
			var cancel = true;
			if (EudService != null)
			{
				EudService.OnLayoutChanging(changeType, SelectionType.Control, name, value, null, string.Empty,
					string.Empty, ref cancel);
			}
			return cancel;
		}

		private void RaiseLayoutChanged(LayoutChangeType changeType)
		{
			if (EudService != null)
				EudService.OnLayoutChanged(changeType);
		}

		public bool Contains(ReportItem item) => _itemCollection.Contains(item);

		protected ReportItemDesigner Designer => _designer;

		/// <summary>
		/// Returns the highest ZIndex among non-null items plus one, or 1 for an empty collection
		/// or when all are below 1. For example, ZIndexes 0, 4, 2 give 5.
		/// </summary>
		private int GetNextZindex()
		{
			var newZindex = 1;
			for (var i = 0; i < _itemCollection.Count; i++)
			{
				if (_itemCollection[i] != null && _itemCollection[i].ZIndex >= newZindex)
					newZindex = _itemCollection[i].ZIndex + 1;
			}
			return newZindex;
		}

		/// <summary>
		/// Calls after the first do nothing. The handlers are detached first so that destroying the
		/// items does not re-enter ItemAddedHandler or ItemRemovedHandler.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
				return;

			DetachEvents();

			foreach (Control control in _designer.Controls)
				control.Dispose();

			if (_designer.ReportItem.Site != null && Host != null)
			{
				foreach (var item in _itemCollection)
					Utils.DestroyRecursively(Host, item, Utils.GetFplDesigner(_designer), true);
			}

			_isDisposed = true;
		}

		/// <summary>
		/// Called for parentless items during the display rebuild. It links them only when the
		/// container item is an IReportComponentContainer.
		/// </summary>
		protected virtual void SetParentComponent(ReportItem child)
		{
			if (child != null && _designer != null && _designer.ReportItem is IReportComponentContainer)
				child.Parent = (IReportComponentContainer)_designer.ReportItem;
		}

		protected IDesignerHost Host => _host ?? (_host = _designer.ReportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost);

		protected ICoreSelectionTrackService SelectionService => _selectionService ??
		    (_selectionService = _designer.ReportItem.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService);

		protected BehaviorService BehaviorService => _behaviorService ??
		    (_behaviorService = _designer.ReportItem.Site.GetService(typeof(BehaviorService)) as BehaviorService);

		private CoreNotificationService NotificationService => _notificationService ??
		    (_notificationService = _designer.ReportItem.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService);

		protected virtual bool CanAccept(ReportItem reportItem) => true;

		protected virtual bool CanAccept(Type componentType) => true;

		private void AttachEvents()
		{
			_itemCollection.ItemAdded += ItemAddedHandler;
			_itemCollection.ItemRemoved += ItemRemovedHandler;
		}
		private void DetachEvents()
		{
			_itemCollection.ItemAdded -= ItemAddedHandler;
			_itemCollection.ItemRemoved -= ItemRemovedHandler;
		}

		/// <summary>
		/// While the host is loading, the container is not grown, but the parent link, the
		/// notification and the visual rebuild still happen.
		/// </summary>
		private void ItemAddedHandler(object sender, ReportItemCollectionEventArgs e)
		{
			if (!Host.Loading && e != null && e.Value != null)
			{
				EnsureBounds(new DesignPoint(e.Value.Left, e.Value.Top),
					new DesignSize(e.Value.Width, e.Value.Height));
			}

			if (e != null && e.Value != null)
			{
				if (_designer.ReportItem is CustomReportItem)
					e.Value.Parent = (CustomReportItem)_designer.ReportItem;

				NotificationService.OnComponentAdded(_designer.ReportItem, e.Value);
			}

			UpdateVisuals();
		}

		private void ItemRemovedHandler(object sender, ReportItemCollectionEventArgs e)
		{
			NotificationService.OnComponentRemoved(_designer.ReportItem, e.Value);
			UpdateVisuals();
		}

        /// <summary>
        /// The designer set must be rebuilt first, because UpdateContainedItemVisuals casts every
        /// component in the container to ReportItemDesigner and the rebuild removes anything else.
        /// </summary>
        internal void UpdateVisuals()
        {
            UpdateContainedReportItemsDisplay();
            UpdateContainedItemVisuals();
        }

        /// <summary>
        /// Rewrites the Name attribute of each ReportItemReference element whose value equals
        /// oldName, then saves the whole document through a memory stream back into InnerXml.
        /// </summary>
        private static void UpdateInnerXml(CustomReportItem customReportItem, string oldName, string newName)
        {
            var doc = new XmlDocument();
            doc.LoadXml(customReportItem.InnerXml);
            var list = doc.GetElementsByTagName(@"ReportItemReference");
            foreach (XmlNode node in list)
            {
	            if (node.Attributes != null && node.Attributes[@"Name"].Value == oldName)
		            node.Attributes[@"Name"].Value = newName;
            }
            using (var ms = new System.IO.MemoryStream())
            {
	            doc.Save(ms);
	            ms.Position = 0;
	            using (var sr = new System.IO.StreamReader(ms))
		            customReportItem.InnerXml = sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Existing designers form a removal list, and other components are dropped at once. Each
        /// item's designer from the factory is struck from the list if present, or else added as a
        /// control and to the container. Leftovers belong to items no longer in the collection and
        /// are dropped, then the child order is reset. Without a factory, all designers are
        /// removed.
        /// </summary>
        internal void UpdateContainedReportItemsDisplay()
        {
	        void RemoveControlFormDesignersContainer(IComponent component)
	        {
				var container = component as Control;
				if (container != null && _designer.Controls.Contains(container))
					_designer.Controls.Remove(container);
				_designersContainer.Remove(component);
			}

	        var existedDesigners = new List<ReportItemDesigner>(_designersContainer.Components.Count);
	        foreach (System.ComponentModel.IComponent component in _designersContainer.Components)
	        {
		        if (component is ReportItemDesigner designer)
		        {
			        existedDesigners.Add(designer);
		        }
		        else
		        {
			        RemoveControlFormDesignersContainer(component);
		        }
	        }

	        Action removeExistedDesigners = () =>
	        {
		        foreach (var item in existedDesigners)
			        RemoveControlFormDesignersContainer(item);
	        };

            var _factory = _designer.ReportItem.Site.GetService(
                typeof(IReportDesignerFactory)) as IReportDesignerFactory;

            if (_factory == null)
            {
	            removeExistedDesigners();
                return;
            }

            foreach (var item in _itemCollection)
            {
                if (item.Parent == null)
                    SetParentComponent(item);

                // The name is read before the factory call and compared after it; if it changed,
                // references in the custom item's XML are rewritten to the new name.
                var name = item.Name;

                if (_factory.GetDesigner(item) is ReportItemDesigner itemDesigner)
                {
                    var newName = itemDesigner.ReportItem.Name;
                    if ((name != newName) && (_designer.ReportItem is CustomReportItem))
                    {
                        UpdateInnerXml((CustomReportItem)_designer.ReportItem, name, newName);
                    }

                    if (existedDesigners.Contains(itemDesigner))
                    {
	                    existedDesigners.Remove(itemDesigner);
                        continue;
                    }

                    _designer.Controls.Add(itemDesigner);
                    _designersContainer.Add(itemDesigner);
                }
            }

	        removeExistedDesigners();

            AdjustChildIndices();
        }

        /// <summary>
        /// Orders the child designers by descending ZIndex, keeping collection order for ties, and
        /// assigns child indices from 0; Windows Forms draws index 0 in front. Items A, B, C with
        /// ZIndex 1, 3, 3 end up B, C, A, so B is frontmost.
        /// </summary>
        internal void AdjustChildIndices()
        {
            var list = new List<ReportItemDesigner>(_designer.Controls.Count);

            for (int i = 0; i < _designer.Controls.Count; i++)
            {
                var reportDesigner = _designer.Controls[i] as ReportItemDesigner;
                if ((reportDesigner != null) && (reportDesigner.ReportItem != null))
                    list.Add(reportDesigner);
            }

            list.Sort((ReportItemDesigner d1, ReportItemDesigner d2) =>
            {
                var z = d2.ReportItem.ZIndex.CompareTo(d1.ReportItem.ZIndex);

                if (z == 0)
                    z = _itemCollection.IndexOf(d1.ReportItem).CompareTo(_itemCollection.IndexOf(d2.ReportItem));
                
                return z;
            });

            for (int i = 0; i < list.Count; i++)
                _designer.Controls.SetChildIndex(list[i], i);
        }

        /// <summary>
        /// Each child's size is its component size in display units. Its location comes from the
        /// composite container when that container holds the child, or else from the component's
        /// Left and Top converted to display units.
        /// </summary>
        internal void UpdateContainedItemVisuals()
        {
            var _composite = _designer as IReportItemCompositeDesigner;

            foreach (ReportItemDesigner innerDesigner in _designersContainer.Components)
            {
                var size = innerDesigner.ConversionService.ToDisplaySize(innerDesigner.ComponentWidth, innerDesigner.ComponentHeight);
                innerDesigner.Size = size;

                if ((_composite != null) && _composite.Contains(innerDesigner))
                {
                    Point p;
                    innerDesigner.Location = _composite.GetComponentPosition(innerDesigner.ReportItem, out p);
                }
                else
                    innerDesigner.Location = innerDesigner.ConversionService.ToDisplayPoint(innerDesigner.ComponentLeft, innerDesigner.ComponentTop);
            }
        }

        /// <summary>
        /// Grows the container's width and height separately to reach the item's far edges and
        /// never shrinks them; returns true when a dimension changed. A 2in by 1in container with
        /// an item at (1.5in, 0.5in) sized 1in by 0.25in becomes 2.5in wide and stays 1in high.
        /// </summary>
        internal bool EnsureBounds(DesignPoint location, DesignSize size)
        {
            Length maxTop = location.Top + size.Height;
            Length maxLeft = location.Left + size.Width;

            if ((_designer.ComponentHeight < maxTop) || (_designer.ComponentWidth < maxLeft))
            {
                Length newHeight = _designer.ComponentHeight < maxTop ? maxTop : _designer.ComponentHeight;
                Length newWidth = _designer.ComponentWidth < maxLeft ? maxLeft : _designer.ComponentWidth;

                _designer.SetShadowProperty(@"ComponentSize", new DesignSize(newWidth, newHeight));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the union of the child controls' rectangles in display pixels, with -1 marking
        /// an edge not yet set. An empty container yields an empty rectangle.
        /// </summary>
        internal Rectangle GetMinimailBounds()
        {
            if (_designersContainer.Components.Count == 0)
                return new Rectangle();

            int left = -1, top = -1, right = -1, bottom = -1;
            foreach (Control control in _designersContainer.Components)
            {
	            if (left < 0 || left > control.Left)
		            left = control.Left;
	            if (top < 0 || top > control.Top)
		            top = control.Top;
	            if (right < 0 || control.Left + control.Width > right)
		            right = control.Left + control.Width;
	            if (bottom < 0 || control.Top + control.Height > bottom)
		            bottom = control.Top + control.Height;
            }
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Computes the same union in report lengths over the collection's items, with an undefined
        /// Length marking an edge not yet set. With no items, the initial values are returned
        /// unchanged.
        /// </summary>
        internal void GetMinimalBounds(out DesignPoint location, out DesignSize size)
        {
	        Length left = new Length(), right = new Length(), top = new Length(), bottom = new Length();

	        foreach (ReportItem reportItem in _itemCollection)
	        {
		        // Negative sizes are folded in by taking Max and Min with 0, so Left 2in with
		        // Width -1in gives a left edge of 1in and a right edge of 2in.
		        Length itBottom = reportItem.Top + Length.FromTwips(Math.Max(0, reportItem.Height.ToTwips()),
				        reportItem.Height.OriginalUnit);
		        Length itRight = reportItem.Left + Length.FromTwips(Math.Max(0, reportItem.Width.ToTwips()),
				        reportItem.Width.OriginalUnit);
		        Length itTop = reportItem.Top + Length.FromTwips(Math.Min(0, reportItem.Height.ToTwips()),
				        reportItem.Height.OriginalUnit);
		        Length itLeft = reportItem.Left + Length.FromTwips(Math.Min(0, reportItem.Width.ToTwips()),
				        reportItem.Width.OriginalUnit);

		        if (left.IsUndefined || left > itLeft)
			        left = itLeft;
		        if (top.IsUndefined || top > itTop)
			        top = itTop;
		        if (right.IsUndefined || itRight > right)
			        right = itRight;
		        if (bottom.IsUndefined || itBottom > bottom)
			        bottom = itBottom;
	        }
	        location = new DesignPoint(left, top);
	        size = new DesignSize(right - left, bottom - top);
        }
    }
}
