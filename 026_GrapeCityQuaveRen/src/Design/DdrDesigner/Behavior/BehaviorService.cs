/*
 * Lays a glyph layer over the report designer: a transparent child window paints every adorner's
 * glyphs on top of the designed report. It hit-tests the pointer against those glyphs and routes
 * mouse, keyboard and drag-and-drop input to each glyph's behavior. The outer service owns the
 * adorner collection, a behavior stack and cached designer services. Its default adorner holds one
 * glyph per designed component, ordered so that index 0 is drawn last and hit first. It also
 * inserts toolbox items and pushes sibling items aside when an item is resized. The nested window
 * keeps per-gesture state in a tracking struct: it is created on mouse down, turns into a move or
 * resize capture once the pointer leaves a small drag box, and ends on mouse up, lost capture or
 * Escape, while external drags go through a separate tracker created on drag enter.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using IDesignerHost = System.ComponentModel.Design.IDesignerHost;
using SelectionTypes = System.ComponentModel.Design.SelectionTypes;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// Built by the report definition designer, which supplies the service provider and becomes the
	/// parent of the adorner window. Dispose releases the cached graphics, the window and every
	/// adorner.
	/// </summary>
	public sealed class BehaviorService : IDisposable
	{
		/// <summary>
		/// Builds a new list on each access, so code iterating it is unaffected when painting later
		/// removes empty adorners from the live collection.
		/// </summary>
		internal List<Adorner> ReadOnlyAdorners => Adorners.Cast<Adorner>().ToList();

		/// <summary>
		/// A standard wheel notch reports a delta of 120. PreProcessMouseWheel divides by this
		/// value, so one notch passes 1 or -1 to IncrementScale and a delta of -240 passes -2.
		/// </summary>
		private const float MouseWheelDelta = 120f;
		private const float ScaleChangePerWheelDelta = 0.1f;

		private readonly BehaviorServiceAdornerCollection _adorners;
		private Graphics graphics;
		/// <summary>
		/// Set while PaintGlyphsOnTop draws, so a nested call made during that drawing returns at
		/// once instead of painting again.
		/// </summary>
		private bool repaintingGuard;
		private bool _isDisposed;

		private ITrackSelectionService _trackSelection;
		private readonly IServiceProvider _serviceProvider;
		private CoreUIService coreUIService;
		private GrapeCity.QuaveRen.PageReportModel.IMasterContentService _masterContentService;
		private IToolboxService _toolboxService;
		private ICoreSelectionTrackService selectionService;
		private IDataObjectService _dataObjectService;
		private AdornerWindow _adornerWindow;
		private readonly BehaviorStack _behaviourStack;
		private DesignerActionUIService _designerActionService;
		private ConversionService _conversionService;

		/// <summary>
		/// The behavior last pushed through PushCaptureBehavior. PopBehavior clears it only when
		/// that same behavior comes off the stack.
		/// </summary>
		private Behavior _captureBehavior;
		/// <summary>
		/// Created in the constructor and added first to the collection. Glyph order inside it is
		/// the z-order: painting runs from the last index down to 0, and hit testing runs from 0
		/// up, so lower indices are in front.
		/// </summary>
		private Adorner _defaultAdorner;

		public BehaviorServiceAdornerCollection Adorners => _adorners;

		/// <summary>
		/// The Graphics is created lazily and then reused. Each access resets the clip to the
		/// sections panel area, so an Intersect clip left by an earlier PaintGlyphsOnTop does not
		/// narrow later drawing.
		/// </summary>
		public Graphics AdornerWindowGraphics
		{
			get
			{
				if (graphics == null)
					graphics = _adornerWindow.CreateGraphics();

				graphics.SetClip(_adornerWindow.GetOwnerClient());
				return graphics;
			}
		}

		public Point AdornerWindowPointToScreen(Point point) => _adornerWindow.PointToScreen(point);

		public Point AdornerWindowToScreen() => _adornerWindow.ToScreen();

		public Rectangle ControlRectInAdornerWindow(Control control) => _adornerWindow.ControlRect(control);

		public Point ControlToAdornerWindow(Control control) => _adornerWindow.ControlLocation(control);

		/// <summary>
		/// Passing true also invalidates the window's child controls.
		/// </summary>
		public void Invalidate()
		{
			_adornerWindow.Invalidate(true);
		}

		public void Invalidate(Rectangle rect)
		{
			_adornerWindow.Invalidate(rect, true);
		}

		public void Invalidate(Region region)
		{
			_adornerWindow.Invalidate(region, true);
		}

		public void Update() => _adornerWindow.Update();

		/// <summary>
		/// Maps a point from the client space of the window with the given handle into adorner
		/// window coordinates.
		/// </summary>
		public Point MapAdornerWindowPoint(IntPtr handle, Point point) =>
			_adornerWindow.MapWindowPoint(handle, point);

		public Point ScreenToAdornerWindow(Point point) => _adornerWindow.ScreenToWindow(point);

		#region Behaviors

		public Behavior CurrentBehavior => _behaviourStack.Current;

		public Behavior GetNextBehavior(Behavior behavior)
		{
			return _behaviourStack.GetNext(behavior);
		}

		public Behavior PopBehavior(Behavior behavior)
		{
			var popped = _behaviourStack.Pop(behavior);

			// Popping a different behavior leaves the capture marker set.
			if (popped != null && popped == this._captureBehavior)
			{
				_captureBehavior = null;
			}

			return popped;
		}

		public void PushBehavior(Behavior behavior)
		{
			_behaviourStack.Push(behavior);
		}

		/// <summary>
		/// Marks the behavior as the capture behavior in addition to pushing it, so a later
		/// PopBehavior of the same instance clears the marker.
		/// </summary>
		public void PushCaptureBehavior(Behavior behavior)
		{
			_behaviourStack.Push(behavior);
			_captureBehavior = behavior;
		}

		#endregion

		#region Probably temporary code

		/// <summary>
		/// In Pan mode, the window's left button scrolls the view instead of selecting. In other
		/// modes, the middle button pans.
		/// </summary>
		internal MouseMode MouseMode { get; set; }

		/// <summary>
		/// Special properties needed for D&amp;D functionality
		/// </summary>
		internal static bool IsControlPressed => (Control.ModifierKeys & Keys.Control) == Keys.Control;

		internal static bool IsShiftPressed => (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

		/// <summary>
		/// While true, Paint fills the damaged area with the control colour and draws no glyphs.
		/// </summary>
		internal bool RepaintingDisabled { get; set; }

		/// <summary>
		/// Null when no service provider or toolbox service is available, or when the toolbox has
		/// no selected item.
		/// </summary>
		internal ToolboxItem CurrentToolboxItem
		{
			get
			{
				if (ServiceProvider == null || ToolboxService == null)
					return null;

				return ToolboxService.GetSelectedToolboxItem();
			}
		}

		internal ConversionService ConversionService => _conversionService;

		internal void SelectedToolboxItemUsed()
		{
			ToolboxService.SelectedToolboxItemUsed();
		}

		/// <summary>
		/// Adds the toolbox's selected item to the container designer behind glyph. location is in
		/// adorner window pixels and size is the dragged extent, which may be negative; both become
		/// grid-snapped design values relative to the glyph's top-left corner. It returns false
		/// with no side effect when no item is selected, the glyph is transparent or not a
		/// composite designer, the type cannot be resolved, or the container refuses it. On
		/// success, the toolbox is told its item was used.
		/// </summary>
		internal bool CreateToolboxItem(Glyph glyph, Point location, Size size)
		{
			if (CurrentToolboxItem == null)
				return false;

			if (glyph == null || glyph.Behavior == null || glyph.Behavior.GetType() == typeof(TransparentBehavior))
				return false;

			if (glyph.ComponentDesigner is not IReportItemCompositeDesigner acceptingDesigner || glyph.Component == null)
				return false;

			TypeResolver resolver = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;
			if (resolver == null)
				return false;

			// A report item type matches only when both the type's full name and its assembly's
			// full name equal those recorded in the toolbox item.
			Type type = resolver.GetReportItem(itemInfo => itemInfo.Type.FullName == CurrentToolboxItem.TypeName &&
															   itemInfo.Type.Assembly.FullName ==
															   CurrentToolboxItem.AssemblyName.FullName);

			if (type == null || !(bool)acceptingDesigner.CanAccept(location, type))
				return false;

			DesignPoint designLocation = new DesignPoint();

			// A rectangle dragged up or left is normalised to a positive size: location (100,80)
			// with size (-30,-20) becomes location (70,60) with size (30,20). Lines skip this
			// step, so their size keeps its sign.
			if (!type.Equals(typeof(Line)))
			{
				if (size.Width < 0)
				{
					location.X = location.X + size.Width;
					size.Width = -size.Width;
				}

				if (size.Height < 0)
				{
					location.Y = location.Y + size.Height;
					size.Height = -size.Height;
				}
			}

			var designerCultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;

			// Point (0,0) counts as empty, so a zero location leaves designLocation at its
			// default.
			if (!location.IsEmpty)
			{
				// Converts to the container's own origin before snapping. For example, a drop at
				// (150,90) on a glyph whose bounds start at (100,50) passes (50,40) to
				// ToGridPoint.
				var relativeLocation = new Point(location.X - glyph.Bounds.Left, location.Y - glyph.Bounds.Top);
				designLocation = _conversionService.ToGridPoint(relativeLocation);
			}

			var designSize = new DesignSize();
			// A plain click passes an empty Size and keeps the default design size. A drag with
			// only one zero side is not empty, and AjustSize replaces that side with 0.1in.
			if (!size.IsEmpty)
			{
				designSize = AjustSize(_conversionService.ToGridSize(size));
			}

			// With Shift held, a line keeps only its longer axis: a 1440 by 300 twip drag becomes
			// horizontal, with its height set to the culture's zero length.
			if (type.Equals(typeof(Line)) && IsShiftPressed)
			{
				if (Math.Abs(designSize.Width.ToTwips()) > Math.Abs(designSize.Height.ToTwips()))
				{
					designSize = new DesignSize(designSize.Width, designerCultureService.ZeroLength);
				}
				else
				{
					designSize = new DesignSize(designerCultureService.ZeroLength, designSize.Height);
				}
			}

			// The container returns the created object, and a non-null result counts as success.
			bool result = acceptingDesigner.Add(type, designLocation, designSize) != null;
			if (result)
			{
				SelectedToolboxItemUsed();
			}

			return result;
		}

		/// <summary>
		/// Replaces a width or height that equals zero in its own original unit with 0.1in, so an
		/// item is not created with a zero side. Non-zero sides pass through unchanged.
		/// </summary>
		private DesignSize AjustSize(DesignSize initialSize)
		{
			Length width = initialSize.Width == new Length(0, initialSize.Width.OriginalUnit)
				? new Length("0.1in")
				: initialSize.Width;
			Length height = initialSize.Height == new Length(0, initialSize.Height.OriginalUnit)
				? new Length("0.1in")
				: initialSize.Height;
			return new DesignSize(width, height);
		}

		#endregion

		#region Constructor/destructor

		/// <summary>
		/// Creates the adorner collection, the default adorner and the behavior stack, and caches
		/// services before creating the adorner window. The window keeps this service and reads its
		/// adorners and services from its painting and input handlers.
		/// </summary>
		internal BehaviorService(IServiceProvider serviceProvider, ReportDefinitionDesigner windowOwner)
		{
			_serviceProvider = serviceProvider;

			_adorners = new BehaviorServiceAdornerCollection();
			_defaultAdorner = new Adorner(this);
			_adorners.Add(_defaultAdorner);
			_behaviourStack = new BehaviorStack();

			CacheCommonServices();

			_adornerWindow = new AdornerWindow(this, windowOwner);
		}

		#endregion

		#region Adorners support

		/// <summary>
		/// Inserts glyph into the default adorner at a position that follows the component tree and
		/// sibling Z-order, then recurses into the designer's child controls so their glyphs get
		/// placed too. A glyph already present is ignored.
		/// </summary>
		public void AddToDefaultAdorner(Glyph glyph)
		{
			if (glyph == null)
				return;

			//the glyph won't be added if it's already in the collection
			if (!_defaultAdorner.Glyphs.Contains(glyph))
			{
				int index = -1;

				var newComponent = glyph.Component as IReportComponent;
				if (newComponent != null)
				{
					for (var i = 0; i < _defaultAdorner.Glyphs.Count; i++)
					{
						var currentGlyphComponent = _defaultAdorner.Glyphs[i].Component as IReportComponent;
						// When another glyph of the same component, or a glyph of one of this
						// container's descendants, is found, the slot just after it is remembered
						// and the scan continues. The last such match wins, so the new glyph ends
						// up behind its own children.
						if (_defaultAdorner.Glyphs[i] != glyph && _defaultAdorner.Glyphs[i].Component == glyph.Component //self
							|| IsContainedIn(currentGlyphComponent, newComponent as IReportComponentContainer)) //new component is a container for current component
						{
							index = (i + 1);
						}
						//glyphs are for siblings
						else if (currentGlyphComponent != null
								 && currentGlyphComponent.Parent == newComponent.Parent)
						{
							// The first sibling glyph found instead hands placement to the Z-order
							// scan, and the search stops there.
							index = GetGlyphPlacement(newComponent, i);
							break;
						}
					}
				}

				// Nothing related was found. The glyph is placed against its parent: the parent
				// designer's component when the host knows one, or else the component's Parent.
				// GetGlyphPlacement then returns the parent glyph's index, which puts the new
				// glyph in front of the parent.
				if (index < 0 && newComponent != null)
				{
					//if the parent's designer could not be found, default to the reportItem's parent
					IReportComponent component = newComponent.Parent;

					//get the parent's designer if it is not the Report/Section
					if (ServiceProvider != null)
					{
						if (ServiceProvider.GetService(typeof(IDesignerHost)) is IDesignerHost host)
						{
							if (host.GetDesigner((IComponent)newComponent) is
								ReportComponentDesigner designerForComponent)
							{
								if (designerForComponent.Parent is {Component: not null} parentDesigner)
									component = parentDesigner.Component as IReportComponent;
							}
						}
					}

					if (component != null)
						index = GetGlyphPlacement(component);
				}

				// Index 0 means frontmost, so a glyph whose position could not be worked out ends
				// up on top.
				if (index >= 0)
				{
					_defaultAdorner.Glyphs.Insert(index, glyph);
				}
				else
				{
					_defaultAdorner.Glyphs.Insert(0, glyph);
				}

				// Child designers are added through the designer overload, which adds their
				// default glyphs and runs this placement for each one.
				if (glyph.ComponentDesigner is {Controls.Count: > 0})
				{
					foreach (var controlObj in glyph.ComponentDesigner.Controls)
					{
						if (controlObj is ReportComponentDesigner control)
							AddToDefaultAdorner(control);
					}
				}
			}
		}

		/// <summary>
		/// Adds each glyph the designer reports as default, then tells the designer its control
		/// glyph has been set up. The notification happens even when the designer reports no
		/// glyphs.
		/// </summary>
		internal void AddToDefaultAdorner(ReportComponentDesigner designer)
		{
			if (designer == null)
				return;

			GlyphCollection glyphCollection = designer.GetDefaultGlyphs();

			// Selection Glyph
			if (glyphCollection is {Count: > 0})
			{
				foreach (Glyph current in glyphCollection)
					AddToDefaultAdorner(current);
			}
			designer.OnControlGlyphInitialized();
		}

		/// <summary>
		/// Removes the glyphs of the designer's component and, when that component is a container,
		/// the glyphs of every component nested anywhere inside it.
		/// </summary>
		internal void RemoveFromDefaultAdorner(ReportComponentDesigner designer)
		{
			if (designer == null || _defaultAdorner == null || _defaultAdorner.Glyphs == null || designer.ControlGlyph == null)
				return;

			var parentComponent = designer.ControlGlyph.Component as IReportComponentContainer;

			// The index advances only when nothing was removed, because a removal shifts the next
			// glyph into slot i.
			for (var i = 0; i < _defaultAdorner.Glyphs.Count;)
			{
				IReportComponent currentComponent = _defaultAdorner.Glyphs[i].Component as IReportComponent;
				if (currentComponent == designer.ControlGlyph.Component || parentComponent != null && IsContainedIn(currentComponent, parentComponent))
				{
					_defaultAdorner.Glyphs.Remove(_defaultAdorner.Glyphs[i]);
				}
				else
					i++;
			}
		}

		/// <summary>
		/// Removes the glyph from the first adorner that holds it and stops there.
		/// </summary>
		public void RemoveGlyph(Glyph glyph)
		{
			foreach (Adorner adorner in Adorners)
			{
				if (adorner.Glyphs.Contains(glyph))
				{
					adorner.Glyphs.Remove(glyph);
					break;
				}
			}
		}

		#endregion

		#region Event Handlers

		internal bool ProcessKeyDown(Message message)
		{
			return _adornerWindow.ProcessKeyDown(message);
		}

		internal bool PreProcessKeyMessage(ref Message message)
		{
			return _adornerWindow.PreProcessMessage(ref message);
		}

		internal bool PreProcessMouseWheel(MouseEventArgs e)
		{
			return _adornerWindow.PreProcessMouseWheel(e);
		}

		#endregion

		#region Public Selection Methods

		/// <summary>
		/// Gets the selected root control/component on the report.
		/// This normally is the primary selection.
		/// </summary>
		internal IComponent GetPrimarySelection()
		{
			// Returns null when no selection service was found at construction or the primary
			// selection is not an IComponent.
			if (selectionService != null)
				return selectionService.PrimarySelection as IComponent;

			return null;
		}
		#endregion

		#region public methods

		/// <summary>
		/// Moves glyphToMove into glyphBase's slot, so it is drawn later and hit first, with
		/// glyphBase one step back. For [A,B,C], bringing C in front of A removes C and inserts it
		/// at 0, giving [C,A,B]. A glyph already in front is left alone, and one not yet in the
		/// collection is inserted.
		/// </summary>
		public void BringGlyphToFront(Glyph glyphToMove, Glyph glyphBase)
		{
			if (glyphToMove == null || glyphBase == null)
				return;

			int indexBase = _defaultAdorner.Glyphs.IndexOf(glyphBase);
			int move = _defaultAdorner.Glyphs.IndexOf(glyphToMove);

			if (indexBase < 0)
			{
				Trace.TraceError("BringGlyphToFront: glyph doesn't exist in default adorner collection");
				return;
			}

			if (indexBase < move || move < 0)
			{
				if (move >= 0)
					_defaultAdorner.Glyphs.Remove(glyphToMove);

				_defaultAdorner.Glyphs.Insert(indexBase, glyphToMove);
			}
		}

		/// <summary>
		/// Changes the current toolbox item based on the guid passed in
		/// </summary>
		/// <param name="currentItem"></param>
		public void SetCurrentToolboxItemFromGuid(Guid currentItem)
		{
			// The guid is resolved to a type, and the toolbox entry whose TypeName equals that
			// type's full name is selected. When several entries match, the last one stays
			// selected.
			if (ToolboxService != null)
			{
				//Resolves the reportitemguid to type
				TypeResolver resolver = new TypeResolver();

				Type currentItemGuid = resolver.GetReportItem(currentItem);

				//Sets the current item of the toolbox to the type
				ToolboxItemCollection items = ToolboxService.GetToolboxItems();
				foreach (ToolboxItem i in items)
				{
					if (i.TypeName == currentItemGuid.FullName)
					{
						ToolboxService.SetSelectedToolboxItem(i);
					}
				}
			}
		}

		/// <summary>
		/// Moves glyphToMove to the slot just behind glyphBase. For [A,B,C], sending A behind C:
		/// indexBase is 2; removing A gives [B,C], and indexBase drops to 1 because C moved left;
		/// inserting at 2 gives [B,C,A]. A glyph already behind is untouched.
		/// </summary>
		public void SendGlyphToBack(Glyph glyphToMove, Glyph glyphBase)
		{
			if (glyphToMove == null || glyphBase == null)
				return;

			int indexBase = _defaultAdorner.Glyphs.IndexOf(glyphBase);
			int move = _defaultAdorner.Glyphs.IndexOf(glyphToMove);

			if (indexBase == move)
				return;

			if (indexBase < 0)
			{
				Trace.TraceError("SendGlyphToBack: glyph doesn't exist in default adorner collection");
				return;
			}

			if (indexBase > move || move < 0)
			{
				if (move >= 0)
				{
					_defaultAdorner.Glyphs.Remove(glyphToMove);
					indexBase--;
				}

				_defaultAdorner.Glyphs.Insert(indexBase + 1, glyphToMove);
			}
		}

		/// <summary>
		/// Unions the bounds of the glyphs that belong to designer, across every adorner.
		/// </summary>
		internal Rectangle GetAllGlyphsOutline(ReportComponentDesigner designer)
		{
			var result = new Rectangle();
			foreach (Adorner adorner in Adorners)
			{
				foreach (Glyph glyph in adorner.Glyphs)
				{
					if (glyph.ComponentDesigner == designer)
						result = Rectangle.Union(result, glyph.Bounds);
				}
			}
			return result;
		}

		/// <summary>
		/// Redraws, straight onto the window's graphics without an invalidate, the default adorner
		/// glyphs that sit in front of glyph and overlap it, clipped to clip. It then redraws every
		/// adorner that precedes the default adorner in the collection, in descending order, so
		/// those end on top.
		/// </summary>
		internal void PaintGlyphsOnTop(Glyph glyph, RectangleF clip)
		{
			var windowClientRectangle = _adornerWindow.ClientRectangle;
			//skip invisible glyphs
			if (!windowClientRectangle.IsEmpty && !windowClientRectangle.IntersectsWith(glyph.ClipBounds))
				return;

			if (repaintingGuard)
				return;

			if (glyph == null && !_defaultAdorner.Glyphs.Contains(glyph))
			{
				Trace.TraceError("Specified glyph is not in a default adorner");
				return;
			}

			// The guard is set before drawing and cleared afterwards, so a repaint triggered
			// during DrawGlyphs does not start a second pass.
			repaintingGuard = true;
			Graphics graphics = AdornerWindowGraphics;
			graphics.SetClip(clip, CombineMode.Intersect);

			_adornerWindow.DrawGlyphs(graphics, _defaultAdorner, glyph);

			// Adorners at lower collection indices than the default adorner are drawn after it,
			// which keeps them above its glyphs.
			int index = Adorners.IndexOf(_defaultAdorner);
			if (index > 0)
			{
				for (int i = index - 1; i >= 0; i--)
					_adornerWindow.DrawGlyphs(graphics, Adorners[i], null);
			}
			repaintingGuard = false;
		}

		/// <summary>
		/// Collects the clip regions of the glyphs in front of glyph (lower indices in its adorner)
		/// whose region touches glyph's bounds. It returns null when glyph lies outside the visible
		/// client area or nothing in front overlaps it. A new Region() is returned when glyph is in
		/// no adorner or already frontmost.
		/// </summary>
		internal Region GetGlyphsOnTop(Glyph glyph)
		{
			var windowClientRectangle = _adornerWindow.ClientRectangle;
			var windowRectIsEmpty = windowClientRectangle.IsEmpty;
			//skip invisible glyphs
			if (!windowRectIsEmpty && !windowClientRectangle.IntersectsWith(glyph.ClipBounds))
				return null;

			Adorner adorner = GetGlyphAdorner(glyph);
			int index;
			if (adorner == null || (index = adorner.Glyphs.IndexOf(glyph)) <= 0)
				return new Region();

			Region regionOnTop = null;
			Rectangle bounds = glyph.Bounds;
			// Walks from the glyph just in front of the target toward index 0, skipping glyphs
			// outside the visible area.
			for (int i = index - 1; i >= 0; i--)
			{
				Glyph currentGlyph = adorner.Glyphs[i];
				var clipBounds = currentGlyph.ClipBounds;
				//skip invisible glyphs
				if (!windowRectIsEmpty && !windowClientRectangle.IntersectsWith(clipBounds))
					continue;

				Region region = currentGlyph.ClipRegion;
				if (currentGlyph != null && region.IsVisible(bounds))
				{
					if (regionOnTop == null)
						regionOnTop = region;
					else
						regionOnTop.Union(region);
				}
			}
			return regionOnTop;
		}

		/// <summary>
		/// Runs after designer's item is resized. A height change shifts the sibling items below it
		/// and a width change shifts the items to its right; when both changed, both passes run.
		/// </summary>
		internal void MovePeers(ReportItemDesigner designer, DesignSize oldSize, DesignSize newSize)
		{
			if (designer == null)
				return;

			//process height change
			if (oldSize.Height != newSize.Height)
				MoveItemsBelow(designer, oldSize.Height, newSize.Height);
			//process width change
			if (oldSize.Width != newSize.Width)
				MoveItemsOnRight(designer, oldSize.Width, newSize.Width);
		}

		/// <summary>
		/// A second call returns at once. Clearing the adorners also drops the default adorner, so
		/// glyph helpers that use it must not run after disposal.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
				return;

			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
			}
			if (_adornerWindow != null)
			{
				_adornerWindow.Dispose();
				_adornerWindow = null;
			}
			_adorners.Clear();
			_defaultAdorner = null;

			_isDisposed = true;
		}

		#endregion

		#region private/internal methods

		#region Glyph Helpers

		/// <summary>
		/// Returns the first adorner holding the glyph, in collection order, or null.
		/// </summary>
		private Adorner GetGlyphAdorner(Glyph glyph)
		{
			foreach (Adorner adorner in Adorners)
			{
				if (adorner.Glyphs.Contains(glyph))
					return adorner;
			}
			return null;
		}

		#endregion

		#region Selection Helpers

		private ITrackSelectionService GetTrackSelectionService()
		{
			// The lookup repeats on each call while the service is missing, and each failed
			// attempt writes a trace warning.
			if (_trackSelection == null && ServiceProvider != null)
			{
				_trackSelection = ServiceProvider.GetService(typeof(ITrackSelectionService)) as ITrackSelectionService;
				if (_trackSelection == null)
					Trace.TraceWarning("Failed to obtain ITrackSelectionService: assuming that host environment doesn't support it");
			}

			return _trackSelection;
		}

		#endregion

		#region Infrastructure

		private IServiceProvider ServiceProvider => _serviceProvider;

		internal CoreUIService CoreUIService => coreUIService;

		private GrapeCity.QuaveRen.PageReportModel.IMasterContentService MasterContentService
		{
			get
			{
				if (_masterContentService == null && ServiceProvider != null)
					_masterContentService = ServiceProvider.GetService(typeof(GrapeCity.QuaveRen.PageReportModel.IMasterContentService))
						as GrapeCity.QuaveRen.PageReportModel.IMasterContentService;
				return _masterContentService;
			}
		}

		/// <summary>
		/// Looked up on first use and cached. A null result is not cached, so the next access asks
		/// the provider again.
		/// </summary>
		private IToolboxService ToolboxService => _toolboxService ?? (_toolboxService = ServiceProvider.GetService(typeof(IToolboxService)) as IToolboxService);

		private ICoreSelectionTrackService SelectionService => selectionService;

		private IDataObjectService DataObjectService => _dataObjectService ??
														(_dataObjectService =
															_serviceProvider.GetService(
																typeof(IDataObjectService)) as IDataObjectService);

		/// <summary>
		/// The setter casts, so assigning a control that is not an AdornerWindow throws.
		/// </summary>
		internal Control AdornerWindowControl
		{
			get { return _adornerWindow; }
			set { _adornerWindow = (AdornerWindow)value; }
		}

		private IDesignSurfaceConstraintsService DesignSurfaceConstraintsService { get; set; }

		#endregion

		/// <summary>
		/// Runs once from the constructor. Unlike the toolbox and data object services, these are
		/// never looked up again, so a service registered later is not seen.
		/// </summary>
		private void CacheCommonServices()
		{
			_designerActionService = ServiceProvider.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
			selectionService = ServiceProvider.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
			coreUIService = ServiceProvider.GetService(typeof(CoreUIService)) as CoreUIService;
			_conversionService = ServiceProvider.GetService(typeof(ConversionService)) as ConversionService;
			DesignSurfaceConstraintsService = ServiceProvider.GetService(typeof(IDesignSurfaceConstraintsService)) as IDesignSurfaceConstraintsService;
		}

		/// <summary>
		/// Walks up from the component's parent, so a component is not contained in itself. For a
		/// cell inside a table inside a body, IsContainedIn(cell, body) is true.
		/// </summary>
		private static bool IsContainedIn(IReportComponent component, IReportComponentContainer containerComponent)
		{
			if (component == null || containerComponent == null)
				return false;

			for (IReportComponentContainer parent = component.Parent; parent != null; parent = parent.Parent)
			{
				if (parent == containerComponent)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the index of component's own glyph, so inserting there puts a new glyph just in
		/// front of it. Without such a glyph, it takes the first sibling glyph and places by
		/// Z-order from there. It returns -1 when neither exists.
		/// </summary>
		private int GetGlyphPlacement(IReportComponent component)
		{
			GlyphCollection glyphs = _defaultAdorner.Glyphs;
			if (component == null || glyphs == null)
				return -1;

			var foundParent = -1;
			for (var index = 0; index < _defaultAdorner.Glyphs.Count; index++)
			{
				var glyphComponent = _defaultAdorner.Glyphs[index].Component as IReportComponent;
				if (glyphComponent == component)
				{
					//found the glyph with the component -> place the parent's glyph right before the component's
					return index;
				}
				//parent for the component was not found yet and the glyph is sibling -> remember sibling's position
				if (glyphComponent != null && foundParent < 0 && glyphComponent.Parent == component.Parent)
					foundParent = index;
			}

			//not found the glyph with the component -> place the parent's glyph right after the component's positioned sibling
			if (foundParent >= 0)
				return GetGlyphPlacement(component, foundParent);

			return -1;
		}

		/// <summary>
		/// Scans forward from startingIndex through the run of glyphs inside component's parent.
		/// The first other sibling whose ZIndex is less than or equal to component's marks the
		/// spot: the new glyph goes in front of that sibling and of its children just before it. A
		/// component that is not a ReportItem keeps startingIndex.
		/// </summary>
		private int GetGlyphPlacement(IReportComponent component, int startingIndex)
		{
			GlyphCollection glyphs = _defaultAdorner.Glyphs;
			if (!(component is ReportItem currentReportItem) || glyphs == null)
			{
				return startingIndex;
			}

			int index = startingIndex;
			while (index < glyphs.Count)
			{
				// Example: siblings with ZIndex 5 at index 3 and ZIndex 2 at index 4, and a new
				// item with ZIndex 3. Index 3 is skipped and index 4 matches, so the result is 4,
				// or a lower index if children of the ZIndex 2 sibling sit directly before it.
				var compareReportItem = glyphs[index].Component as ReportItem;

				//found the sibling with lower or equal Z-order -> place the glyph in front of it and of its children
				if (compareReportItem != null && compareReportItem != currentReportItem
					&& compareReportItem.Parent == component.Parent
					&& compareReportItem.ZIndex <= currentReportItem.ZIndex)
					return FindFirstNonChild(compareReportItem as IReportComponentContainer, index - 1);

				//left the items of the common parent
				if (compareReportItem == null || !IsContainedIn(compareReportItem, component.Parent))
					break;

				// A glyph outside the parent ends the scan, and the new glyph goes there, behind
				// all the siblings scanned.
				index++;
			}
			return index;
		}

		/// <summary>
		/// Walks backward from startingIndex while the glyphs belong to component's subtree and
		/// returns the slot just after the first glyph that does not. For [X, c1, c2, P], with c1
		/// and c2 children of P and startingIndex 2, it returns 1. It returns 0 when every glyph
		/// down to index 0 is a child.
		/// </summary>
		private int FindFirstNonChild(IReportComponentContainer component, int startingIndex)
		{
			if (component == null)
				return startingIndex + 1;

			GlyphCollection glyphs = _defaultAdorner.Glyphs;
			if (startingIndex < 0 || glyphs == null)
				return startingIndex + 1;

			for (int i = startingIndex; i >= 0; i--)
			{
				if (!IsContainedIn(glyphs[i].Component as ReportItem, component))
					return i + 1;
			}

			return 0;
		}

		/// <summary>
		/// Move the items below the ReportItemDesigner designer. Process the size change.
		/// </summary>
		/// <param name="designer">The origin designer.</param>
		/// <param name="oldHeight">The origin designer's old height.</param>
		/// <param name="newHeight">The origin designer's new height.</param>
		private static void MoveItemsBelow(ReportComponentDesigner designer,
			Length oldHeight, Length newHeight)
		{
			// Only a ReportItem whose parent is an IRdlContainer takes part; other components
			// leave their peers untouched.
			ReportItem reportItem = designer.Component as ReportItem;
			IRdlContainer parentContainer;
			if (reportItem == null || (parentContainer = reportItem.Parent as IRdlContainer) == null)
				return;

			List<ReportItem> below = new List<ReportItem>();

			var bottom = reportItem.Top + oldHeight;
			var nextItemTop = new Length();

			foreach (ReportItem peer in parentContainer.ReportItems)
			{
				if (peer == reportItem)
					continue;

				// Peers starting above the old bottom stay where they are, and the rest become
				// candidates. For an item with top 1in and old height 2in, the bottom is 3in: a
				// peer at 2.5in stays, and a peer at 3in is moved.
				if (Utils.ApproxLess(peer.Top, bottom))
				{
					//find the next non overlapping top 
					var peerBottom = peer.Top + peer.Height;
					if (nextItemTop.IsUndefined || Utils.ApproxGreater(peerBottom, nextItemTop))
						nextItemTop = peerBottom;
				}
				else
				{
					below.Add(peer);
				}
			}

			// Top is set through the type descriptor rather than the property, so sited components
			// raise the designer's component change notifications.
			PropertyDescriptor top = TypeDescriptor.GetProperties(typeof(ReportItem))["Top"];

			// Candidates are handled from the top down, so an upper item's move is decided before
			// the items under it.
			below.Sort(LocationTopComparer.Instance);
			List<ReportItem> moved = new List<ReportItem>();
			foreach (ReportItem item in below)
			{
				// An item is moved at most once, even when several passes would reach it.
				if (moved.Contains(item))
					continue;
				Length delta = GetNewItemTop(parentContainer.ReportItems, item, reportItem, oldHeight, newHeight) - item.Top;
				if (Utils.ApproxEquals(delta.ToTwips(), 0))
					continue;
				var itemBottom = item.Top + item.Height;
				// The same delta goes to this item and to each later unmoved candidate that starts
				// at or below its bottom, so a stack beneath it moves as one. Candidates
				// overlapping its vertical span are left for their own pass.
				for (int i = below.IndexOf(item); i < below.Count; i++)
				{
					var item1 = below[i];
					if (moved.Contains(item1))
						continue;
					//move only overlapped items 
					if (Utils.ApproxGreaterOrEquals(item1.Top, itemBottom) || item1 == item)
					{
						top.SetValue(item1, item1.Top + delta);
						moved.Add(item1);
					}
				}
			}
		}

		/// <summary>
		/// Moves the items on the right. Process the size change.
		/// </summary>
		/// <param name="designer">The origin designer.</param>
		/// <param name="oldWidth">The origin designer's old width.</param>
		/// <param name="newWidth">The origin designer's new width.</param>
		private static void MoveItemsOnRight(ReportComponentDesigner designer, Length oldWidth, Length newWidth)
		{
			// Horizontal counterpart of MoveItemsBelow. Only peers starting at or right of the old
			// right edge are candidates, and there is no set of items that stays put.
			ReportItem reportItem = designer.Component as ReportItem;
			IRdlContainer parentContainer;
			if (reportItem == null || (parentContainer = reportItem.Parent as IRdlContainer) == null)
				return;

			List<ReportItem> right = new List<ReportItem>();

			var rightBound = reportItem.Left + oldWidth;

			foreach (ReportItem peer in parentContainer.ReportItems)
			{
				if (peer != reportItem && Utils.ApproxGreaterOrEquals(peer.Left, rightBound))
				{
					right.Add(peer);
				}
			}

			PropertyDescriptor left = TypeDescriptor.GetProperties(typeof(ReportItem))["Left"];

			right.Sort(LocationLeftComparer.Instance);
			List<ReportItem> moved = new List<ReportItem>();
			foreach (ReportItem item in right)
			{
				if (moved.Contains(item))
					continue;
				Length delta = GetNewItemLeft(parentContainer.ReportItems, item, reportItem, oldWidth, newWidth) - item.Left;
				if (Utils.ApproxEquals(delta.ToTwips(), 0))
					continue;
				var itemBounds = item.Left + item.Width;
				// Items starting at or right of this item's right edge take the same delta.
				// Overlapping ones get their own delta later.
				for (int i = right.IndexOf(item); i < right.Count; i++)
				{
					var item1 = right[i];
					if (moved.Contains(item1))
						continue;
					//move only overlapped items 
					if (Utils.ApproxGreaterOrEquals(item1.Left, itemBounds) || item1 == item)
					{
						left.SetValue(item1, item1.Left + delta);
						moved.Add(item1);
					}
				}
			}
		}

		/// <summary>
		/// Computes forItem's new Left after sizedItem's width changes. For each peer ending at or
		/// left of forItem, the gap is forItem.Left minus the peer's right edge, using the old
		/// width for sizedItem; peers with a negative gap are ignored. fixedRightOffset holds the
		/// gap to sizedItem. closestRightOffset holds the smallest gap to any other peer, and
		/// backupNewSizedRelativeRightOffset that peer's right edge.
		/// </summary>
		private static Length GetNewItemLeft(IEnumerable<ReportItem> peerItems, ReportItem forItem,
			ReportItem sizedItem, Length oldWidth, Length newWidth)
		{
			var closestRightOffset = new Length();
			var fixedRightOffset = new Length();
			var newSizedRelativeRightOffset = new Length();
			var backupNewSizedRelativeRightOffset = new Length();
			Length offset;

			foreach (ReportItem peer in peerItems)
			{
				if (peer == forItem)
					continue;

				Length rightBound;
				if (peer == sizedItem)
					rightBound = sizedItem.Left + oldWidth;
				else
					rightBound = peer.Left + peer.Width;
				offset = forItem.Left - rightBound;

				if (offset.ToTwips() < 0) continue;

				if (peer == sizedItem)
				{
					// the one that depends on the newWidth
					fixedRightOffset = offset;
					newSizedRelativeRightOffset = forItem.Left - (sizedItem.Left + newWidth);
				}
				else if (closestRightOffset.IsUndefined || Utils.ApproxGreater(closestRightOffset, offset))
				{
					closestRightOffset = offset;
					backupNewSizedRelativeRightOffset = rightBound;
				}
			}

			if (closestRightOffset.IsUndefined && fixedRightOffset.IsUndefined)
				return forItem.Left; // nothing to do, return as is

			// The gap to keep is the smaller of the two gaps, or just the sizedItem gap when no
			// other peer lies to the left.
			offset = closestRightOffset.IsUndefined ? fixedRightOffset
				: Length.FromTwips(Math.Min(closestRightOffset.ToTwips(), fixedRightOffset.ToTwips()), closestRightOffset.OriginalUnit);

			// When growing, forItem moves right just enough to keep the gap. For example:
			// sizedItem at Left 0 growing from 2in to 3in, forItem at 2.5in, gap 0.5in. The new
			// relative gap is -0.5in, so the result is 2.5 + 1.0 = 3.5in.
			if (newWidth > oldWidth && newSizedRelativeRightOffset < offset)
			{
				return forItem.Left + (offset - newSizedRelativeRightOffset);
			}
			// When shrinking, forItem follows only if sizedItem was its nearest left neighbour.
			// With no other peer, it moves by the width change. Otherwise it lands one gap after
			// whichever right edge is further right: the other peer's edge or sizedItem's new
			// edge. For example, with sizedItem shrinking from 3in to 1in, forItem at 3.5in and
			// another peer ending at 2in, the result is 2in + 0.5in = 2.5in.
			if (newWidth < oldWidth)
			{
				if (closestRightOffset.IsUndefined || fixedRightOffset < closestRightOffset)
				{
					if (closestRightOffset.IsUndefined)
						return forItem.Left + (newWidth - oldWidth);

					if (Utils.ApproxGreater(sizedItem.Left + newWidth, backupNewSizedRelativeRightOffset))
						backupNewSizedRelativeRightOffset = sizedItem.Left + newWidth;

					return backupNewSizedRelativeRightOffset + offset;
				}
			}
			return forItem.Left;
		}

		/// <summary>
		/// Vertical counterpart of GetNewItemLeft. It measures each gap as forItem.Top minus a
		/// peer's bottom, using sizedItem's old height, ignores peers below forItem's top, and
		/// separates the gap to sizedItem from the smallest gap to any other peer.
		/// </summary>
		private static Length GetNewItemTop(IEnumerable<ReportItem> peerItems, ReportItem forItem,
			ReportItem sizedItem, Length oldHeight, Length newHeight)
		{
			var closestBelowOffset = new Length();
			var fixedBelowOffset = new Length();
			var newSizedRelativeBelowOffset = new Length();
			var backupNewSizedRelativeBelowOffset = new Length();
			Length offset;

			foreach (ReportItem peer in peerItems)
			{
				if (peer == forItem)
					continue;

				Length bottom;
				if (peer == sizedItem)
					bottom = sizedItem.Top + oldHeight;
				else
					bottom = peer.Top + peer.Height;
				offset = forItem.Top - bottom;

				if (offset.ToTwips() < 0) continue;

				if (peer == sizedItem)
				{
					//the one that depends on the newHeight
					fixedBelowOffset = offset;
					newSizedRelativeBelowOffset = forItem.Top - (sizedItem.Top + newHeight);
				}
				else if (closestBelowOffset.IsUndefined || Utils.ApproxGreater(closestBelowOffset, offset))
				{
					// another item below
					closestBelowOffset = offset;
					backupNewSizedRelativeBelowOffset = bottom;
				}
			}

			if (closestBelowOffset.IsUndefined && fixedBelowOffset.IsUndefined)
				return forItem.Top; // nothing to do, return as is

			// For example, a gap of 0.25in to sizedItem and 0.75in to another peer keeps 0.25in.
			// Without another peer, the sizedItem gap is kept.
			offset = closestBelowOffset.IsUndefined ? fixedBelowOffset
				: Length.FromTwips(Math.Min(closestBelowOffset.ToTwips(), fixedBelowOffset.ToTwips()), closestBelowOffset.OriginalUnit);

			if (newHeight > oldHeight && newSizedRelativeBelowOffset < offset)
			{
				//move just enough so that all peers have at least 'offset' points
				return forItem.Top + (offset - newSizedRelativeBelowOffset);
			}
			// For example, sizedItem at Top 0 shrinking from 2in to 1in, with forItem at 2.5in and
			// no other peer: forItem moves up by 1in to 1.5in.
			if (newHeight < oldHeight)
			{
				if (closestBelowOffset.IsUndefined || fixedBelowOffset < closestBelowOffset)
				{

					// place it close to the closer of the item that depends on the sizedItem
					// and another item below it
					if (closestBelowOffset.IsUndefined)
						return forItem.Top + (newHeight - oldHeight);

					if (Utils.ApproxGreater(sizedItem.Top + newHeight, backupNewSizedRelativeBelowOffset))
						backupNewSizedRelativeBelowOffset = sizedItem.Top + newHeight;

					return backupNewSizedRelativeBelowOffset + offset;
				}
			}
			return forItem.Top;
		}
		#endregion

		#region Adorner Window

		/// <summary>
		/// Re-fits the window to the owner's current bounds.
		/// </summary>
		internal void AdjustAdornerWindowBounds() => _adornerWindow.AdjustBounds();

		/// <summary>
		/// A transparent, tab-stop child control covering the owner designer. It draws no
		/// background of its own, only glyphs over what lies beneath, and receives the designer's
		/// pointer, key and drag input.
		/// </summary>
		internal class AdornerWindow : Control
		{
			private IDesignerHost _designerHost;
			private ReportDefinitionDesigner _owner;
			/// <summary>
			/// The glyph hit on the last mouse down. It is cleared on mouse up, and on capture end
			/// after a move or resize, so a finished drag is not taken as a click.
			/// </summary>
			private Glyph _lastClickedGlyph;
			/// <summary>
			/// The glyph that last received OnMouseEnter, used to pair enter and leave calls as the
			/// hover target changes.
			/// </summary>
			private Glyph _lastEnteredGlyph;
			private bool isDisposed;
			/// <summary>
			/// The pointer position at the previous pan step. The next pan step subtracts it to get
			/// the drag offset.
			/// </summary>
			private Point _lastMousePosition = Point.Empty;
			private Point _lastPaintScroll = Point.Empty;
			/// <summary>
			/// Stays default until the first mouse down on a glyph. Being a struct field, calls
			/// made through it change the field itself, while a copy would track separately.
			/// </summary>
			private TrackingInfo trackingInfo;
			private GrapeCity.QuaveRen.Design.ArDesigner.IARDesignerService _eudService;
			/// <summary>
			/// Set by a pan press and cleared on mouse up. While set, mouse moves scroll the owner.
			/// </summary>
			private bool _isActivePanMode = false;
			private Cursor _hand1Cursor;
			private Cursor _hand2Cursor;
			private int _lastMouseOffsetSignX = 0;
			private int _lastMouseOffsetSignY = 0;
			/// <summary>
			/// Exists only between drag enter and drag leave of an external drag.
			/// </summary>
			private AdornerDragDropTracker dragDropTracker;

			/// <summary>
			/// Subscribes to the owner's SizeChanged so the window follows the owner, and Dispose
			/// removes that subscription.
			/// </summary>
			public AdornerWindow(BehaviorService behaviorService, ReportDefinitionDesigner owner)
			{
				if (owner == null)
					throw new ArgumentNullException("owner");

				this.BehaviorService = behaviorService;
				_owner = owner;

				AllowDrop = true;
				// With UserPaint, AllPaintingInWmPaint and Opaque, the background is never erased,
				// so what lies beneath shows wherever no glyph paints.
				SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.StandardClick | ControlStyles.StandardDoubleClick | ControlStyles.AllPaintingInWmPaint, true);
				_owner.SizeChanged += OnOwnerBoundsChanged;

				UpdateStyles();

				Text = "reportsAdornerWindow";

				// Becoming a child of the owner places the window over the designer's own
				// controls.
				Parent = owner;

				DoubleBuffered = false;
			}

			/// <summary>
			/// Drops the clip-children and clip-siblings styles and adds the transparent extended
			/// style, so the window is painted after the siblings beneath it. The initial bounds
			/// are the owner's bounds.
			/// </summary>
			protected override CreateParams CreateParams
			{
				get
				{
					var createParams = base.CreateParams;
					createParams.Style |= 0x00010000; // WS_TABSTOP
					createParams.Style = createParams.Style & ~(0x02000000 | 0x04000000); // WS_CLIPCHILDREN | WS_CLIPSIBLINGS
					createParams.ExStyle |= 0x00000020; // WS_EX_TRANSPARENT
					if (_owner == null) // Mono's Control constructor reads these before this one sets the owner
						return createParams;
					createParams.X = _owner.Left;
					createParams.Y = _owner.Top;
					createParams.Width = _owner.Width;
					createParams.Height = _owner.Height;
					return createParams;
				}
			}

			/// <summary>
			/// Unhooks the owner's event and drops references only on an explicit dispose. The base
			/// class runs even if that cleanup throws.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (isDisposed)
					return;

				try
				{
					if (disposing)
					{
						_owner.SizeChanged -= OnOwnerBoundsChanged;
						BehaviorService = null;
						_owner = null;
						AllowDrop = false;
					}
					isDisposed = true;
				}
				finally
				{
					base.Dispose(disposing);
				}
			}

			/// <summary>
			/// Translates the top - left corner of the designed page to screen coordinates
			/// that is designerWindowHandle((0,0)) => screen
			/// </summary>
			/// <returns></returns>
			public Point ToScreen()
							=> PointToScreen(Bounds.Location);

			/// <summary>
			/// Maps the control's location from its parent's client space into this window. A
			/// control without a parent yields Rectangle.Empty.
			/// </summary>
			public Rectangle ControlRect(Control control)
			{
				if (control == null || control.Parent == null)
					return Rectangle.Empty;
				return new Rectangle(MapWindowPoint(control.Parent.Handle, control.Location), control.Size);
			}

			/// <summary>
			/// Converts a screen - based location to a control relative location
			/// </summary>
			public Point ControlLocation(Control control)
			{
				// Goes through screen coordinates. A control with no parent has its Location taken
				// as a screen point.
				Point point = control.Parent != null ? control.Parent.PointToScreen(control.Location) : control.Location;
				return PointToClient(point);
			}

			/// <summary>
			/// Converts a location on this control to a location on control passed as a parameter
			/// </summary>
			public Point MapWindowPoint(IntPtr handle, Point point)
			{
				// Falls back to the unmapped point when the native mapping returns nothing usable.
				Point[] points = NativeMethods.MapWindowPoints(handle, Handle, new Point[] { point });
				if (points == null || points.Length != 1)
					return point;
				return points[0];
			}

			/// <summary>
			/// Accepts screen based coordinates and converts them to window based coordinates
			/// </summary>
			public Point ScreenToWindow(Point point) => PointToClient(point);

			/// <summary>
			/// Nothing is painted while the owner has no report, or when the damaged area has zero
			/// width or height.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e)
			{
				if (_owner.PageReport == null || _owner.PageReport.Report == null)
					return;

				_lastPaintScroll = _owner.ScrollPosition;

				Rectangle clientRect = e.ClipRectangle;
				if (clientRect.Width == 0 || clientRect.Height == 0)
				{
					return;
				}
				// Paint returns the selected body glyphs it met, and their parent selection marks
				// are drawn after every glyph.
				var selectedGlyphs = Paint(e.Graphics, clientRect);
				DrawSelectedControlGlyphs(selectedGlyphs, e.Graphics);
			}

			/// <summary>
			/// Parent selection is drawn only for ControlBodyGlyph entries in the list.
			/// </summary>
			private void DrawSelectedControlGlyphs(GlyphCollection selectedGlyphs, Graphics graphics)
			{
				foreach (var glyph in selectedGlyphs.OfType<ControlBodyGlyph>())
				{
					glyph.DoParentSelection(graphics);
				}
			}

			/// <summary>
			/// Draws all the glyphs 	
			/// </summary>
			/// <param name="graphics"></param>
			/// <param name="clipRectangle"></param>
			private GlyphCollection Paint(Graphics graphics, Rectangle clipRectangle)
			{
				// Root adorners, as judged by the owner, are drawn first without the owner clip.
				// The rest are drawn from the last index to the first, clipped to the sections
				// panel, so lower-indexed adorners end up on top.
				var selectedGlyphs = new GlyphCollection();

				if (BehaviorService.RepaintingDisabled)
				{
					graphics.FillRectangle(SystemBrushes.Control, clipRectangle);
					return selectedGlyphs;
				}

				if (BehaviorService.Adorners.Count == 0)
					return selectedGlyphs;

				foreach (var rootBehavior in BehaviorService.Adorners.Cast<Adorner>().Where(adorner => _owner.IsRootAdorner(adorner)))
				{
					selectedGlyphs.AddRange(DrawGlyphs(graphics, rootBehavior));
				}

				Rectangle ownerClient = GetOwnerClient();

				graphics.SetClip(ownerClient, CombineMode.Intersect);

				// Adorners that are null or have no glyphs are removed during the downward walk.
				// That does not shift the unvisited lower indices, which is why the loop also
				// checks Count.
				for (int i = BehaviorService.Adorners.Count - 1; i >= 0 && BehaviorService.Adorners.Count > 0; i--)
				{
					//if the region is empty
					var graphicsClipBounds = graphics.ClipBounds;
					if (graphicsClipBounds.Width <= 0 || graphicsClipBounds.Height <= 0)
						continue;

					Adorner behavior = BehaviorService.Adorners[i];
					if (_owner.IsRootAdorner(behavior))
						continue;

					if (behavior == null || behavior.Glyphs.Count == 0)
					{
						if (BehaviorService.Adorners.Count > i)
							BehaviorService.Adorners.RemoveAt(i);
					}
					else
						selectedGlyphs.AddRange(DrawGlyphs(graphics, behavior));
				}

				return selectedGlyphs;
			}

			/// <summary>
			/// Iterates through an Adorner and draws all of it's Glyphs
			/// </summary>
			/// <param name="graphics"></param>
			/// <param name="adorner"></param>
			private GlyphCollection DrawGlyphs(Graphics graphics, Adorner adorner)
			{
				// A disabled adorner draws nothing and adds no selected glyphs.
				var selectedGlyphs = new GlyphCollection();
				//if the Adorner is disabled, ignore passing of the graphics object
				if (adorner.Enabled)
					DrawGlyphs(graphics, adorner, null, ref selectedGlyphs);

				return selectedGlyphs;
			}

			/// <summary>
			/// Used by PaintGlyphsOnTop. The selected glyphs it gathers go into a throwaway list
			/// and are only repainted within this call.
			/// </summary>
			internal void DrawGlyphs(Graphics graphics, Adorner adorner, Glyph lastGlyphToPaint)
			{
				GlyphCollection dummy = new GlyphCollection();
				DrawGlyphs(graphics, adorner, lastGlyphToPaint, ref dummy);
			}

			/// <summary>
			/// Draws the adorner's glyphs in three passes: pass one cleans up and finds selected
			/// glyphs, pass two paints, and pass three repaints the selection. Given
			/// lastGlyphToPaint, only glyphs in front of it that overlap it are handled.
			/// </summary>
			private void DrawGlyphs(Graphics graphics, Adorner adorner, Glyph lastGlyphToPaint, ref GlyphCollection selectedGlyphs)
			{
				// The graphics clip is converted to whole pixels. When lastGlyphToPaint lies
				// outside it, the whole call is skipped.
				Rectangle clipBounds = new Rectangle((int)graphics.ClipBounds.Left, (int)graphics.ClipBounds.Top, (int)graphics.ClipBounds.Width, (int)graphics.ClipBounds.Height);
				bool clipIsEmpty = clipBounds.IsEmpty;
				if (!clipIsEmpty && lastGlyphToPaint != null && !clipBounds.IntersectsWith(lastGlyphToPaint.ClipBounds))
					return;

				if (adorner == null)
					return;
				// Pass one walks from back to front, dropping glyphs whose component is no longer
				// sited and collecting selected body glyphs. Because it moves toward lower
				// indices, removing at the current index does not skip any unvisited glyph.
				Rectangle bounds = lastGlyphToPaint?.Bounds ?? Rectangle.Empty;
				//PASS1 process only ReportDesigner glyphs, builds list of selectedGlyphs for PASS2
				for (int currentGlyphIdx = lastGlyphToPaint != null ? adorner.Glyphs.IndexOf(lastGlyphToPaint) - 1 : adorner.Glyphs.Count - 1; currentGlyphIdx >= 0; currentGlyphIdx--)
				{
					Glyph currentGlyph = adorner.Glyphs[currentGlyphIdx];
					if (!clipIsEmpty && !clipBounds.IntersectsWith(currentGlyph.Bounds))
					{
						continue;
					}

					if (lastGlyphToPaint != null)
					{
						var clipG = currentGlyph.ClipBounds;
						if (!clipG.IntersectsWith(bounds))
							continue;
					}

					if (currentGlyph == null || currentGlyph.Component != null && currentGlyph.Component.Site == null)
					{
						if (adorner.Glyphs.Count > currentGlyphIdx)
							adorner.Glyphs.RemoveAt(currentGlyphIdx);
						if (adorner.Glyphs.Count == 0)
							break;
						continue;
					}

					if (selectedGlyphs == null)
						selectedGlyphs = new GlyphCollection();

					if (currentGlyph is ControlBodyGlyph controlBodyGlyph)
					{
						var rDesigner = controlBodyGlyph.ComponentDesigner as ReportComponentDesigner;
						if (rDesigner != null && rDesigner.IsComponentSelected)
							selectedGlyphs.Add(controlBodyGlyph);
					}
				}

				//PASS2 process all glyphs
				//for drawing from parentControl we paint its child
				var clipPaths = new Dictionary<ReportComponentDesigner, object>();
				// Pass two paints from the highest index down, so each lower-indexed glyph lands
				// over the ones behind it.
				for (int currentGlyphIdx = lastGlyphToPaint != null ? adorner.Glyphs.IndexOf(lastGlyphToPaint) - 1 : adorner.Glyphs.Count - 1;
					currentGlyphIdx >= 0; currentGlyphIdx--)
				{
					Glyph currentGlyph = adorner.Glyphs[currentGlyphIdx];
					var currentClip = currentGlyph.ClipBounds;
					Rectangle currentItemBounds = GetActualGlyphBounds(currentGlyph);
					//skip invisible glyphs
					if (!graphics.ClipBounds.IsEmpty)
					{
						if (!graphics.ClipBounds.IntersectsWith(currentItemBounds))
							continue;
					}

					// The graphics state is saved per glyph so its clip changes do not carry over
					// to the next glyph.
					GraphicsState gs = graphics.Save();
					try
					{
						if (currentGlyph is ControlBodyGlyph controlBodyGlyph
							&& controlBodyGlyph.ComponentDesigner is ReportComponentDesigner acceptDesigner
							&& acceptDesigner.ControlGlyph == currentGlyph)
						{
							// A body glyph is clipped to its parent's clip path or rectangle. When
							// the glyph is bound, the bound item designer decides the clip.
							ReportComponentDesigner glyphDesigner = Utils.GetParentDesigner(currentGlyph);
							var clipDesigner = glyphDesigner;
							GraphicsPath glyphClipPath;
							Rectangle? clipRect;
							if (Utils.IsBound(currentGlyph, out ReportItemDesigner pItemDesigner))
								clipDesigner = pItemDesigner;

							//get cache from Dictionary based on clipping designer
							if (clipDesigner != null && clipPaths.ContainsKey(clipDesigner))
							{
								// The clip is cached per clipping designer, so siblings reuse one
								// computation. The cache holds either a boxed rectangle or a path,
								// and the two casts recover whichever was stored.
								var cache = clipPaths[clipDesigner];
								glyphClipPath = cache as GraphicsPath;
								clipRect = cache as Rectangle?;
							}
							else
							{
								Utils.GetParentClipPath(glyphDesigner, pItemDesigner, currentGlyph, graphics, out glyphClipPath, out clipRect);
								if (clipDesigner != null)
									//Add to Dictionary
									clipPaths.Add(clipDesigner, clipRect.HasValue ? (object)clipRect : (object)glyphClipPath);
							}

							if (clipRect.HasValue)
								graphics.SetClip(clipRect.Value, System.Drawing.Drawing2D.CombineMode.Intersect);
							else if (glyphClipPath != null)
								graphics.SetClip(glyphClipPath, System.Drawing.Drawing2D.CombineMode.Intersect);
						}
						// When repainting in front of a glyph, each glyph is also clipped to its
						// own clip bounds.
						if (lastGlyphToPaint != null)
							graphics.SetClip(currentClip, CombineMode.Intersect);

						// Protected glyphs other than the body and page header/footer are rendered
						// into a bitmap and drawn in the disabled style.
						if (!(currentGlyph.Component is Body)
							&& !(currentGlyph.Component is PageHeaderFooter)
							&& Utils.IsGlyphProtected(BehaviorService.MasterContentService, currentGlyph))
						{
							// The bitmap matches the clip size, and the translation maps the
							// clip's top-left corner to the bitmap origin.
							using (var image = new Bitmap(currentClip.Width, currentClip.Height))
							{
								using (var imageGraphics = Graphics.FromImage(image))
								{
									imageGraphics.TranslateTransform(-currentClip.Left, -currentClip.Top);
									currentGlyph.Paint(new PaintEventArgs(imageGraphics, currentClip));
									ControlPaint.DrawImageDisabled(graphics, image, currentClip.Left, currentClip.Top, Utils.DefaultDisabledBackgroundColor);
								}
							}
						}
						else
						{
							// The item's layer is found by case-insensitive name in the sited
							// report.
							var repItem = currentGlyph.Component as ReportItem;
							Report report = (repItem != null) ? Utils.GetReportFromServiceProvider(repItem.Site) : null;
							Layer layer = (report != null) ? report.Layers.FirstOrDefault(l => string.Equals(l.Name, repItem.LayerName, StringComparison.InvariantCultureIgnoreCase)) : null;
							if (Utils.GetDesignerVisible(currentGlyph))
							{
								// Layer transparency applies only to glyphs that allow it, are not
								// selected, are not a FixedPage, and sit on a layer with non-zero
								// designer transparency.
								if (currentGlyph.CanBeTransparent && !selectedGlyphs.Contains(currentGlyph)
									&& (!(repItem is FixedPage))
									&& layer != null
									&& layer.DesignerTransparency != 0)
								{
									// The alpha scale is 1 minus the layer transparency, floored
									// at 0. A transparency of 0.3 draws the glyph at 0.7 opacity,
									// and the other matrix rows leave the colour channels
									// unchanged.
									var transparency = Math.Max(0, 1 - layer.DesignerTransparency);
									var matrix = new System.Drawing.Imaging.ColorMatrix(new[]
									{
										new[] {1.0f, 0.0f, 0.0f, 0.0f, 0.0f},
										new[] {0.0f, 1.0f, 0.0f, 0.0f, 0.0f},
										new[] {0.0f, 0.0f, 1.0f, 0.0f, 0.0f},
										new[] {0.0f, 0.0f, 0.0f, transparency, 0.0f},
										new[] {0.0f, 0.0f, 0.0f, 0.0f, 1.0f},
									});
									if (currentGlyph is IImageGlyph imageGlyph)
									{
										imageGlyph.Paint(new PaintEventArgs(graphics, currentClip), matrix);
									}
									else
									{
										// A glyph that cannot take a colour matrix itself is
										// rendered off-screen at its actual bounds. The key colour
										// it is cleared with is made transparent afterwards, so
										// only painted pixels receive the alpha.
										using (var image = new Bitmap(currentItemBounds.Width, currentItemBounds.Height))
										{
											using (var imageGraphics = Graphics.FromImage(image))
											{
												var transparentColor = Color.FromArgb(255, 254, 255, 255);
												imageGraphics.Clear(transparentColor);
												imageGraphics.TranslateTransform(-currentItemBounds.Left,
													-currentItemBounds.Top);
												currentGlyph.Paint(new PaintEventArgs(imageGraphics, currentClip));
												image.MakeTransparent(transparentColor);
												var attributes = new System.Drawing.Imaging.ImageAttributes();
												attributes.SetColorMatrix(matrix,
													System.Drawing.Imaging.ColorMatrixFlag.Default,
													System.Drawing.Imaging.ColorAdjustType.Bitmap);
												graphics.DrawImage(image, currentItemBounds, 0, 0, image.Width,
													image.Height,
													GraphicsUnit.Pixel, attributes);
											}
										}
									}
								}
								else
								{
									currentGlyph.Paint(new PaintEventArgs(graphics, currentClip));
								}
							}
						}
					}
					catch (Exception e)
					{
						// A failing glyph gets the exception text drawn over its bounds, and the
						// rest of this adorner's painting is abandoned.
						DumpStack(graphics, currentGlyph.Bounds, e);
						return;
					}
					finally
					{
						graphics.Restore(gs);
					}
				}

				//PASS3
				foreach (Glyph selectedGlyph in selectedGlyphs)
				{
					try
					{
						// Pass three repaints the selected body glyphs after all the others, so
						// their selection feedback is on top.
						selectedGlyph.Paint(new PaintEventArgs(graphics, Rectangle.Empty));
					}
					catch (Exception e)
					{
						DumpStack(graphics, selectedGlyph.Bounds, e);
						return;
					}
				}
			}

			/// <summary>
			/// Returns the area a glyph really paints. A line's area grows by its stroke width, and
			/// a fixed-size control uses its fixed bounds plus one pixel. In both other cases the
			/// result is adjusted for the designer's borders.
			/// </summary>
			private Rectangle GetActualGlyphBounds(Glyph glyph)
			{
				var clip = glyph.ClipBounds;

				var designer = glyph.ComponentDesigner as ReportComponentDesigner;
				if (designer == null)
					return clip;

				if (glyph.ComponentDesigner is LineDesigner lineDesigner)
				{
					return MakeLineClientRect(clip, lineDesigner.ConversionService.ToDisplayWidth(lineDesigner.GetLineWidth()));
				}

				// step1: make bounds compatible with fixed size controls
				var fixedSizeBounds = Utils.GetFixedSizeBounds(glyph.Component, glyph.ControlBounds, designer.ConversionService);
				// Fixed-size bounds, when present, replace the clip bounds and gain one pixel in
				// each direction.
				if (!fixedSizeBounds.IsEmpty)
				{
					fixedSizeBounds.Width += 1;
					fixedSizeBounds.Height += 1;
					clip = fixedSizeBounds;
				}

				// step2: make bounds compatible with borders
				return Utils.MakeClientRect(clip, designer.BorderStyles);
			}

			/// <summary>
			/// Grows a line's box by the stroke width projected onto each axis, with a
			/// one-pixel-wide box treated as vertical. For a 101 by 1 box and width 4: alpha is 0,
			/// so left stays, top moves up by 2, width stays 101 and height becomes 5.
			/// </summary>
			internal static Rectangle MakeLineClientRect(Rectangle bounds, int displayLineWidth)
			{
				double alpha = bounds.Width == 1 ? Math.PI / 2 : Math.Atan((bounds.Height - 1.0f) / (bounds.Width - 1.0f));

				double left = bounds.X - Math.Ceiling((displayLineWidth * Math.Sin(alpha)) / 2);
				double top = bounds.Y - Math.Ceiling((displayLineWidth * Math.Cos(alpha)) / 2);

				double width = bounds.Width + Math.Ceiling(displayLineWidth * Math.Sin(alpha));
				double height = bounds.Height + Math.Ceiling(displayLineWidth * Math.Cos(alpha));

				return new Rectangle((int)left, (int)top, (int)width, (int)height);
			}

			/// <summary>
			/// This is a debugging method. if we encounter an exception while Painting, dump the problem
			/// and exception message out as an image on the drawSurface at the passed in rectangle.
			/// </summary>
			/// <param name="graphics"></param>
			/// <param name="bounds"></param>
			private static void DumpStack(System.Drawing.Graphics graphics, Rectangle bounds, Exception ex)
			{
				// Fills the bounds white, frames them in black, and writes the message and stack
				// trace inside a 2-pixel inset.
				using (Font smallFont = new Font(System.Drawing.FontFamily.GenericSansSerif.Name, 8.0f))
				{
					graphics.FillRectangle(Brushes.White, bounds);
					ControlPaint.DrawBorder(graphics, bounds, System.Drawing.Color.Black, ButtonBorderStyle.Solid);
					RectangleF smallBounds = bounds;
					smallBounds.Inflate(-2, -2);
					string dump = ex.Message + "\r\n" + ex.StackTrace;
					graphics.DrawString(dump, smallFont, Brushes.Black, smallBounds);
				}
			}

			/// <summary>
			/// True for content placeholder glyphs and for glyphs that Utils.IsBound reports as not
			/// bound.
			/// </summary>
			private static bool GlyphShouldBeClipped(Glyph glyph)
			{
				if (glyph != null && glyph.ComponentDesigner is ContentPlaceHolderDesigner)
					return true;
				return !Utils.IsBound(glyph, out ReportItemDesigner itemDesigner);
			}

			/// <summary>
			/// Before the owner exists, messages go straight to the base handler. Exceptions from
			/// the owner's pre-processing and from the base handler are both caught, so the window
			/// keeps handling later messages.
			/// </summary>
			protected override void WndProc(ref Message m)
			{
				if (_owner == null)
				{
					base.WndProc(ref m);
					return;
				}
				try
				{
					// A hit-test outside capture and tracking is answered with HTTRANSPARENT,
					// which lets the window beneath take the pointer. This happens when the point
					// is on a glyph's focused editor and outside any move or size area.
					if (m.Msg == 0x0084 /* WM_NCHITTEST */ && !Capture && !trackingInfo.TrackingSize && !trackingInfo.TrackingMove)
					{
						// The hit-test lParam carries screen coordinates in its low and high
						// words, and they are converted to client space here.
						Point screenLocation = ScreenToWindow(new Point((int)NativeMethods.LoWord(m.LParam), (int)NativeMethods.HiWord(m.LParam)));
						Glyph activeGlyph;
						Cursor cursor = HitTestAdorners(screenLocation, null, out activeGlyph);
						if (activeGlyph != null && activeGlyph.Behavior != null && cursor != null
							&& activeGlyph.Behavior.GetSizeMoveCapabilities(activeGlyph, screenLocation, cursor) == SizeMoveCapabilities.None
							&& activeGlyph.ContainsFocusedEditor(screenLocation))
						{
							m.Result = NativeMethods.HTTRANSPARENT;
							return;
						}
					}
					// Messages the owner consumes go no further, not even to the base handler.
					if (_owner.PreProcessNCMessages(ref m))
						return;
					if (m.Msg == 0x0201 /* WM_LBUTTONDOWN */ && Capture)
					{
						// In this situation user missed WM_LBUTTONDOWN message passed to adorner window, and go into NC frame.
						// Now we need to clean everything, because WM_LBUTTONUP will be passed to the form and never to us.
						EndCapture(null);
					}
				}
				catch (Exception)
				{
				}

				try
				{
					base.WndProc(ref m);
				}
				catch (Exception)
				{
				}
			}

			private BehaviorService BehaviorService { get; set; }

			/// <summary>
			/// The sections panel's client area in this window's coordinates. It serves as the clip
			/// for painting and for AdornerWindowGraphics.
			/// </summary>
			internal Rectangle GetOwnerClient() => new Rectangle(ControlLocation(_owner.SectionsPanel), _owner.SectionsPanel.ClientSize);

			private static bool IsReportOrSection(object selection)
			{
				return selection is Report ||
					   selection is Body ||
					   selection is PageHeaderFooter ||
					   selection is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.PageDescriptor;

			}

			private static bool IsLayer(object selection)
			{
				return selection is LayerDesigner;
			}

			private static bool IsReportOrSectionOrLayer(object selection)
			{
				return IsReportOrSection(selection) || IsLayer(selection);
			}

			/// <summary>
			/// Shift or Control combining is allowed only when neither the clicked object nor the
			/// primary selection is a report, section, body or layer.
			/// </summary>
			private bool CanCombine(object selection)
			{
				return !IsReportOrSectionOrLayer(selection) && !IsReportOrSectionOrLayer(BehaviorService.SelectionService.PrimarySelection);
			}

			#region Hit Tests

			private IDesignerHost DesignerHost
			{
				get { return _designerHost ?? (_designerHost = BehaviorService.ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost); }
			}

			/// <summary>
			/// Selected components' glyphs are tried first, but only where their behavior allows
			/// moving or sizing at the point, so a selected item's handles win over items above it.
			/// Off the actual handle, a glyph in front of it still takes the hit. After that come
			/// the top-level adorners, then every adorner in collection order. activeGlyph receives
			/// the glyph that was hit, or null.
			/// </summary>
			private Cursor HitTestAdorners(Point point, GlyphCollection skipGlyphs, out Glyph activeGlyph, bool useSelection)
			{
				activeGlyph = null;
				if (BehaviorService.Adorners == null || BehaviorService.Adorners.Count == 0)
				{
					return null;
				}

				foreach (object selection in BehaviorService.SelectionService.GetSelectedComponents())
				{
					if (!(selection is IComponent component))
						continue;
					//Ignore Non-glypped components (ReportComponentDesigner etc.)
					Glyph g = FindComponentGlyph(component, BehaviorService, DesignerHost);
					if (g == null)
						continue;
					Cursor cursor = HitTestGlyph(g, point, skipGlyphs, useSelection);
					if (cursor != null && g.Behavior.GetSizeMoveCapabilities(g, point, cursor) != SizeMoveCapabilities.None)
					{
						activeGlyph = g;
						// On a move or size handle the selected glyph keeps the hit. Otherwise a
						// glyph in front of it wins, and activeGlyph changes with it.
						return activeGlyph.HitTestMoveOrSizeHandle(point) ? cursor : HitTestGlyphsOnTop(g, point, skipGlyphs, ref activeGlyph, useSelection) ?? cursor;
					}
				}

				foreach (Adorner adorner in BehaviorService.Adorners.TopLevel)
				{
					Cursor behaviorCursor = HitTestSingleAdorner(adorner, point, skipGlyphs, out activeGlyph, useSelection);
					if (behaviorCursor != null)
						return behaviorCursor;
				}

				foreach (Adorner adorner in BehaviorService.ReadOnlyAdorners)
				{
					Cursor behaviorCursor = HitTestSingleAdorner(adorner, point, skipGlyphs, out activeGlyph, useSelection);
					if (behaviorCursor != null)
						return behaviorCursor;
				}

				return null;
			}

			/// <summary>
			/// Returns the first glyph in index order that reports a hit, which is the frontmost.
			/// </summary>
			private Cursor HitTestSingleAdorner(Adorner adorner, Point point, GlyphCollection skipGlyphs, out Glyph activeGlyph, bool useSelection)
			{
				activeGlyph = null;
				if (adorner.Glyphs != null && adorner.Glyphs.Count > 0)
				{
					for (int i = 0; i < adorner.Glyphs.Count; i++)
					{
						Glyph glyph = adorner.Glyphs[i];
						Cursor cursor = HitTestGlyph(glyph, point, skipGlyphs, useSelection);

						if (cursor != null)
						{
							activeGlyph = glyph;
							return cursor;
						}
					}
				}

				return null;
			}
		  
			/// <summary>
			/// Returns the first cell whose designer glyph contains the point, skipping cells
			/// without a designer or glyph.
			/// </summary>
			private static Cell GetCellFromPoint(Point point, CellCollection cells)
			{
				foreach (Cell cell in cells)
				{
					if (cell.Designer == null || cell.Designer.ControlGlyph == null)
						continue;

					if (cell.Designer.ControlGlyph.Bounds.Contains(point))
						return cell;
				}

				return null;
			}

			/// <summary>
			/// Outside a grid adapter parent, every glyph counts as hit. A glyph that is itself a
			/// grid adapter counts when the cell under the point is not selected or Shift alone is
			/// held. Any other child counts only when its designer is among the parent's selected
			/// cells and Shift alone is not held.
			/// </summary>
			private static bool TestCompositeItem(Glyph glyph, Point point)
			{
				var parent = glyph.ComponentDesigner.Parent;

				// if the current designer's parent is IGridUIAdapter (multi cell selection)
				if (!(parent is IGridUIAdapter))
					return true;

				if (glyph.ComponentDesigner is IGridUIAdapter designerAdapter)
				{
					// if the current designer itself is IGridUIAdapter (table, matrix, list)

					var point1 = GetCellFromPoint(point, designerAdapter.Cells);
					return !designerAdapter.GetSelection().IsCellSelected(point1) ||
										Control.ModifierKeys == Keys.Shift;
				}

				var parentSelection = ((IGridUIAdapter)parent).GetSelection().Cells;

				var res = false;

				foreach (var p in parentSelection)
				{
					if (p.Designer == glyph.ComponentDesigner)
					{
						res = true;
						break;
					}
				}

				return res && Control.ModifierKeys != Keys.Shift;
			}

			/// <summary>
			/// Tests the glyphs in front of glyph within its adorner, from front to back, and
			/// returns the first hit.
			/// </summary>
			private Cursor HitTestGlyphsOnTop(Glyph glyph, Point point, GlyphCollection skipGlyphs, ref Glyph activeGlyph, bool useSelection)
			{
				var adorner = BehaviorService.GetGlyphAdorner(glyph);
				int index;
				if (adorner == null || (index = adorner.Glyphs.IndexOf(glyph)) <= 0)
					return null;

				for (int i = 0; i < index; i++)
				{
					Glyph currentGlyph = adorner.Glyphs[i];
					Cursor cursor = HitTestGlyph(currentGlyph, point, skipGlyphs, useSelection);

					if (cursor != null)
					{
						activeGlyph = currentGlyph;
						return cursor;
					}
				}

				return null;
			}

			//
			// HitTestAdorners
			//
			// Given a point, perform a hit test (in the order that the glyphs are rendered) 
			// to find the first glyph that contains the point. Return null if nothing is hit
			// an activeGlyph parameter is set if a glyph is found - this makes sure we always know what glyph
			// was hit last
			private Cursor HitTestAdorners(Point point, GlyphCollection skipGlyphs, out Glyph activeGlyph)
			{
				return HitTestAdorners(point, skipGlyphs, out activeGlyph, false);
			}

			//
			// HitTestGlyph
			//
			// hit tests the glyph and also checks to see if it's supposed to be skipped
			private Cursor HitTestGlyph(Glyph glyph, Point point, GlyphCollection skipGlyphs, bool useSelection)
			{
				// A glyph listed in skipGlyphs, or covered at the point by one of them, counts as
				// a miss. During a drag, skipGlyphs holds the dragged glyphs, so they are not
				// found as their own target.
				if (skipGlyphs != null)
				{
					if (skipGlyphs.Contains(glyph) || IsGlyphCovered(glyph, skipGlyphs, point))
					{
						return null;
					}
				}

				return HitTestGlyph(glyph, point, useSelection);
			}

			/// <summary>
			/// Perform the hit test either behavior's hit test or behavior's hit test for selection
			/// </summary>
			/// <param name="glyph">Glyph to test</param>
			/// <param name="point">Active point</param>
			/// <param name="useSelection">
			/// If true, calls <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Glyph.GetHitSelectionTest"/>, otherwise <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Glyph.GetHitTest"/>
			/// </param>
			/// <returns>Cursor in the hit point depending on the hit test. If no hit was registered returns null.</returns>
			private Cursor HitTestGlyph(Glyph glyph, Point point, bool useSelection)
			{
				// Inactive items never report a hit.
				if (glyph == null)
					return null;

				Cursor cursor = Utils.IsActiveItem(glyph)
					? (useSelection ? glyph.GetHitSelectionTest(point) : glyph.GetHitTest(point))
					: null;

				// A control's own glyph that hits, but is unselected or hit outside its move and
				// size area, is kept only when it is not bound. A bound glyph is kept only when
				// the point also falls in its item designer's client rectangle.
				if (cursor != null && IsDefaultGlyph(glyph) && glyph.ComponentDesigner != null
					&& (!BehaviorService.SelectionService.GetComponentSelected(glyph.Component) || !IsInMoveSizeArea(glyph, point, cursor)))
				{
					ReportItemDesigner itemDesigner;
					if (!Utils.IsBound(glyph, out itemDesigner)
						|| itemDesigner != null && Utils.GetClientRectangle(itemDesigner).Contains(point))
					{
						return cursor;
					}
					return null;
				}

				return cursor;
			}

			/// <summary>
			/// True when the behavior allows moving or sizing at the point.
			/// </summary>
			private static bool IsInMoveSizeArea(Glyph glyph, Point point, Cursor cursor)
			{
				if (glyph == null || glyph.Behavior == null)
					return false;
				var caps = glyph.Behavior.GetSizeMoveCapabilities(glyph, point, cursor);
				return (caps & SizeMoveCapabilities.CanMove) != 0 || (caps & SizeMoveCapabilities.CanSize) != 0;
			}

			/// <summary>
			/// True only for the glyph that its designer uses as its ControlGlyph.
			/// </summary>
			private static bool IsDefaultGlyph(Glyph glyph)
			{
				ReportComponentDesigner designer;
				if (glyph == null || (designer = glyph.ComponentDesigner as ReportComponentDesigner) == null)
					return false;
				return designer.ControlGlyph == glyph;
			}

			/// <summary>
			/// Check, if the glyph is covered by any of the skip glyph collection glyphs
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="coveringGlyphs"></param>
			/// <param name="point">Point to check, used as a pre-check to avoid unnecessary checks</param>
			/// <returns> True, if the glyph is covered </returns>
			private static bool IsGlyphCovered(Glyph glyph, GlyphCollection coveringGlyphs, Point point)
			{
				if (glyph == null || !glyph.Bounds.Contains(point)
					|| coveringGlyphs == null || coveringGlyphs.Count == 0)
					return false;

				ReportComponentDesigner designer;
				// Only covering glyphs that contain the point count, and only when their designer
				// has a parent other than glyph's own designer. A direct child of glyph's designer
				// therefore does not hide it.
				foreach (Glyph adorner in coveringGlyphs)
				{
					if (!adorner.Bounds.Contains(point))
						continue;

					if ((designer = adorner.ComponentDesigner as ReportComponentDesigner) != null)
					{
						ReportComponentDesigner parentDesigner = designer.Parent;
						if (parentDesigner != null && glyph.ComponentDesigner != parentDesigner)
							return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Retrieves the relevant glyph for the specified component.
			/// </summary>
			/// <remarks>
			/// Components are located either inside adorners or the ReportDesigner, depending on them being bound,
			/// etc. This method hides these details from its clients.
			/// </remarks>
			/// <param name="component">The component whose glyph is to be retrieved.</param>
			/// <param name="behaviorService">Active <see cref="BehaviorService"/></param>
			/// <param name="designerHost">Active <see cref="IDesignerHost"/></param>
			/// <returns>The glyph for the specified component.</returns>
			internal static Glyph FindComponentGlyph(IComponent component, BehaviorService behaviorService, IDesignerHost designerHost)
			{
				// Other components return the first glyph found, in adorner order and then glyph
				// order. A chart gathers all its glyphs and prefers a ControlBodyGlyph, falling
				// back to the first. A child of a report item with no glyph of its own gets its
				// parent designer's control glyph.
				if (component == null)
					return null;

				bool isLegacyChart = component is GrapeCity.QuaveRen.PageReportModel.Chart || component is GrapeCity.QuaveRen.PageReportModel.DV.Chart;
				List<Glyph> adornerGlyphs = new List<Glyph>();

				foreach (Adorner monitor in behaviorService.Adorners)
				{
					foreach (Glyph glyph in monitor.Glyphs)
					{
						if (glyph.Component == component)
						{
							if (!isLegacyChart)
								return glyph;
							adornerGlyphs.Add(glyph);
						}
					}
				}

				if (adornerGlyphs.Count > 0)
				{
					//for chart, have to return the glyph with controlbodyglyph type, and one more condition 
					//the content is container, have to do something in the container -> click on "+"	
					Glyph returnGlyph = adornerGlyphs[0];
					if (adornerGlyphs.Count > 1)
					{
						foreach (Glyph gl in adornerGlyphs)
						{
							if (gl is ControlBodyGlyph)
							{
								returnGlyph = gl;
								break;
							}
						}
					}
					return returnGlyph;
				}

				if (component is IReportItemChild child)
				{
					if (!(designerHost.GetDesigner((IComponent)child.Parent) is ReportItemDesigner designer))
						return null;
					return designer.ControlGlyph;
				}

				return null;
			}

			#endregion

			#region Mouse Handling
			private void EndCapture(MouseEventArgs e)
			{
				if (trackingInfo.TrackingMove || trackingInfo.TrackingSize)
				{
					// This is to prevent active item selection after drag & drop or resize
					_lastClickedGlyph = null;
				}
				// Ending tracking completes the drop or resize. Refresh then re-reads the
				// capabilities and selection, but is skipped while trackingInfo is still default,
				// because Initialize needs its window.
				trackingInfo.StopTrackingSelectedGlyphs(e);
				if (!Equals(trackingInfo, default(TrackingInfo)))
				{
					trackingInfo.Refresh();
				}
				SetCapture(false);
			}

			private void SetCapture(bool capture)
			{
				if (Capture != capture)
					Capture = capture;
			}

			/// <summary>
			/// Mouse capture is taken only when tracking reports something to follow.
			/// </summary>
			private void StartCapture()
			{
				if (trackingInfo.StartTrackingSelectedGlyphs())
					SetCapture(true);
			}

			/// <summary>
			/// Looked up once from the designer host and cached. Most input handlers forward their
			/// event to it when it exists.
			/// </summary>
			GrapeCity.QuaveRen.Design.ArDesigner.IARDesignerService EudService => _eudService ?? (_eudService = DesignerHost.GetService(typeof(GrapeCity.QuaveRen.Design.ArDesigner.IARDesignerService)) as GrapeCity.QuaveRen.Design.ArDesigner.IARDesignerService);

			/// <summary>
			/// A pan press records the start point and shows the grab cursor. Otherwise the press
			/// is hit-tested with selection rules, the selection and context menu are updated, and
			/// the glyph's behavior and the size/move constraint behaviour are notified.
			/// trackingInfo is then prepared. Capture is not taken here; OnMouseMove takes it once
			/// the pointer leaves the drag box.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				if (EudService != null)
					EudService.OnCallMouseDown(this, e);

				// A left press in Pan mode, or a middle press in any other mode, starts panning.
				if (e.Button == MouseButtons.Left && BehaviorService.MouseMode == MouseMode.Pan || e.Button == MouseButtons.Middle && BehaviorService.MouseMode != MouseMode.Pan)
				{
					_lastMousePosition = new Point(e.X, e.Y);
					_lastMouseOffsetSignX = 0;
					_lastMouseOffsetSignY = 0;
					Cursor = ClickCursor;
					_isActivePanMode = true;
				}

				// In Pan mode the press only moves focus to the owner; no glyph is hit-tested.
				if (BehaviorService.MouseMode == MouseMode.Pan)
				{
					_owner.Focus();
					base.OnMouseDown(e);
					return;
				}

				_lastClickedGlyph = null;

				try
				{
					// Any capture left from an earlier gesture is released before hit testing.
					SetCapture(false);

					Point point = new Point(e.X, e.Y);
					Glyph activeGlyph;
					Cursor hitTestAdorners = HitTestAdorners(point, null, out activeGlyph, true);

					if (hitTestAdorners == null)
						return;

					if (activeGlyph == null)
						return;

					object obj = activeGlyph.GetObjectAtPoint(e.Location);
					// The press stops here when the object under the point or its glyph is not
					// reported as active.
					if (!(obj is ReportItem) && !Utils.IsActiveItem(activeGlyph) || !Utils.IsActiveItem(obj as ReportItem))
						return;

					_lastClickedGlyph = activeGlyph;

					bool isProtected = Utils.IsGlyphProtected(BehaviorService.MasterContentService, activeGlyph);

					// A bit of special treatment for text editing support
					// If we don't do this, text editing support does not work properly because then we might get selection change event
					if (BehaviorService.SelectionService != null && !(obj is TxIgnoreSelection))
					{
						// Text editing objects marked as ignoring selection skip this block, so
						// the press does not raise a selection change while text is being edited.
						SelectionTypes selectionType = ProcessSelection(activeGlyph, e.Button, ref obj);

						bool shiftOrControlPressed = (e.Button == MouseButtons.Left) && (IsShiftPressed || IsControlPressed);

						bool isReportOrSection = IsReportOrSection(obj);

						// With Shift or Control and the left button, a press on a report or
						// section, or on a move area, leaves the selection alone. The combined
						// selection is applied later, on mouse up or when a drag starts.
						bool forceSelectionTypeAdd = shiftOrControlPressed
													 && isReportOrSection;

						bool selectComponents = !(forceSelectionTypeAdd
								  || shiftOrControlPressed && hitTestAdorners == Cursors.SizeAll);

						//do not clear report items selection, when click on the Container's resizing border
						bool canOverrideSelection = hitTestAdorners == Cursors.SizeNS
													|| hitTestAdorners == Cursors.SizeWE
													|| hitTestAdorners == Cursors.SizeNESW
													|| hitTestAdorners == Cursors.SizeNWSE;

						// A press on a container's resize border keeps the current selection
						// unless the object is a grid row or column.
						bool skipSelection = obj is GridRowColumn;

						if (selectComponents && (!canOverrideSelection || skipSelection))
							BehaviorService.SelectionService.SetSelectedComponents(new[] { obj }, selectionType);

						//process context menu
						if (e.Button == MouseButtons.Right && BehaviorService.CoreUIService != null && BehaviorService.CoreUIService.CommandBarMenuService)
						{
							// When the command bar menu flag is set, the context menu opens on
							// mouse down. Otherwise it opens on mouse up.
							BehaviorService.CoreUIService.ShowContextMenu(activeGlyph.Component, activeGlyph.UIContext, PointToScreen(new Point(e.X, e.Y)));
						}
					}

					// Glyphs under protected master content are selected but get no behavior calls
					// and no tracking.
					if (!isProtected)
					{
						activeGlyph.Behavior.OnMouseDown(activeGlyph, e.Button, new Point(e.X, e.Y));

						// A behavior that disables all commands stops processing right after its
						// mouse down.
						if (activeGlyph.Behavior.DisableAllCommands)
							return;

						if (e.Clicks == 2)
						{
							activeGlyph.Behavior.OnMouseDoubleClick(activeGlyph, e.Button, new Point(e.X, e.Y));
						}
						// an active text editor takes over the mouse handling
						bool textEditorActive = false;
						// The constraint behaviour is not told about the press while the glyph's
						// text editor is active, so the editor keeps the mouse.
						var textItemDesigner = activeGlyph.ComponentDesigner as TextItemDesigner;
						if (textItemDesigner != null && textItemDesigner.Controls.Count > 0 && textItemDesigner.Controls[0] is TextBoxEditor)
						{
							var designer = activeGlyph.ComponentDesigner as ITextEditorDesigner;
							textEditorActive = designer != null && designer.TextEditor.Active;
						}
						if (!textEditorActive)
							BehaviorService.DesignSurfaceConstraintsService.SizeMoveBehaviour.OnMouseDown(activeGlyph, e.Button, new Point(e.X, e.Y));

						if (BehaviorService.SelectionService != null)
						{
							if (BehaviorService.ToolboxService != null)
							{
								ToolboxItem toolItem = BehaviorService.ToolboxService.GetSelectedToolboxItem();
								// When nothing is selected and a toolbox item is chosen, the
								// components that item creates are selected.
								if (BehaviorService.SelectionService.SelectionCount == 0 && toolItem != null)
								{
									BehaviorService.SelectionService.SetSelectedComponents(toolItem.CreateComponents());
								}
							}

							// Tracking is prepared when something is selected or the press is on a
							// move area, so a later move can start a drag or resize.
							if (BehaviorService.SelectionService.SelectionCount > 0 || hitTestAdorners == Cursors.SizeAll)
								trackingInfo = new TrackingInfo(this, activeGlyph, hitTestAdorners, new Point(e.X, e.Y));
						}
					}
				}
				finally
				{
					base.OnMouseDown(e);
				}
			}

			/// <summary>
			/// Determines the type of selection to be made and the object to be selected.
			/// </summary>
			/// <param name="glyph"></param>
			/// <param name="button"></param>
			/// <param name="selection">Provides the object to be selected, can be
			/// different from the original glyph's component (e.g. to lock the 
			/// selection on a Body)</param>
			private SelectionTypes ProcessSelection(Glyph glyph, MouseButtons button, ref object selection)
			{
				// Replace is returned unless one of two cases holds. Either the click is a
				// right-click on an already selected object, or the object can be combined and the
				// selection is not just this object as primary; both of those return Click. For a
				// protected glyph the target becomes the report itself and the type is Click.
				bool isProtected = Utils.IsGlyphProtected(BehaviorService.MasterContentService, glyph);
				if (!isProtected)
				{
					if ((button != MouseButtons.Right || !BehaviorService.SelectionService.GetComponentSelected(selection))
						&& (!CanCombine(selection) || (BehaviorService.SelectionService.SelectionCount == 1
						&& selection == BehaviorService.SelectionService.PrimarySelection)))
					{
						return SelectionTypes.Replace;
					}
				}
				else
				{
					selection = _owner.PageReport != null ? _owner.PageReport.Report : null;
				}
				return SelectionTypes.Click;
			}

			protected override void OnMouseCaptureChanged(EventArgs e)
			{
				if (!Capture)
				{
					// WM_CAPTURECHANGED signals possibility to lost mouse events (tip: Form has many child forms in its collection).
					// Anyway we need to finilize what we've started in WM_LBUTTONDOWN and got captured by us.
					EndCapture(null);
				}
				base.OnMouseCaptureChanged(e);
			}

			/// <summary>
			/// Ends panning first. Otherwise it finishes any capture, hit-tests again, and passes
			/// the release to the constraint behaviour and to the glyph's behavior. It then handles
			/// toolbox creation on a left or middle click, or the context menu on a right release.
			/// </summary>
			protected override void OnMouseUp(MouseEventArgs e)
			{
				if (EudService != null)
					EudService.OnCallMouseUp(this, e);

				// Ending a pan restores the pan cursor and skips glyph processing.
				if (_isActivePanMode)
				{
					Cursor = DefaultCursor;
					_isActivePanMode = false;
					base.OnMouseUp(e);
					return;
				}

				try
				{
					// Ending capture completes an ongoing move or resize before the release is
					// hit-tested.
					if (Capture)
						EndCapture(e);

					Glyph activeGlyph;
					Cursor hitTestAdorners = HitTestAdorners(new Point(e.X, e.Y), null, out activeGlyph);

					if (hitTestAdorners == null)
						return;

					if (activeGlyph != null)
					{
						// A Shift or Control click on the same glyph pressed in its move area,
						// with no drag, applies the deferred multi-selection now.
						if (e.Button == MouseButtons.Left && (IsShiftPressed || IsControlPressed)
							&& BehaviorService.SelectionService != null
							&& activeGlyph == _lastClickedGlyph
							&& trackingInfo.Cursor == Cursors.SizeAll)
						{
							object selection = _lastClickedGlyph.Component;
							SelectionTypes selectionType = ProcessSelection(_lastClickedGlyph, e.Button, ref selection);
							if (!IsReportOrSection(selection))
								BehaviorService.SelectionService.SetSelectedComponents(new[] { selection }, selectionType);
						}
						// The constraint behaviour hears the release before the glyph's own
						// behavior.
						BehaviorService.DesignSurfaceConstraintsService.SizeMoveBehaviour.OnMouseUp(activeGlyph, e.Button);
						activeGlyph.Behavior.OnMouseUp(activeGlyph, e.Button);
					}

					if (e.Button != MouseButtons.Right)
					{
						// A single click released on the pressed glyph also tries to create the
						// current toolbox item there, with an empty size and so the default size.
						if (activeGlyph == _lastClickedGlyph && e.Clicks == 1)
							BehaviorService.CreateToolboxItem(activeGlyph, new Point(e.X, e.Y), new Size());
						return;
					}

					//show pop up menu
					if (BehaviorService.CoreUIService != null && !BehaviorService.CoreUIService.CommandBarMenuService)
					{
						// The context menu opens here, on release, when the command bar menu flag
						// is off.
						BehaviorService.CoreUIService.ShowContextMenu(activeGlyph.Component, activeGlyph.UIContext, PointToScreen(new Point(e.X, e.Y)));
					}
				}
				finally
				{
					// Cleared in every case, so the next gesture starts without a stale click
					// target.
					_lastClickedGlyph = null;
					base.OnMouseUp(e);
				}
			}

		    /// <summary>
		    /// Pan cursors are created once from resource data and reused for the window's
		    /// lifetime.
		    /// </summary>
		    private Cursor DefaultCursor {
                get { return _hand1Cursor ?? (_hand1Cursor = new Cursor(new System.IO.MemoryStream(CommonResources.Hand1))); }
		    }

            private Cursor ClickCursor {
		        get { return _hand2Cursor ?? (_hand2Cursor = new Cursor(new System.IO.MemoryStream(CommonResources.Hand2)));}
            }

            /// <summary>
            /// In pan mode it scrolls and updates the cursor. Under capture it drives the move or
            /// resize. Otherwise, a left-button move out of the drag box starts capture, and then a
            /// hover hit test raises enter and leave, forwards the move, and sets the cursor.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
			{
				if (EudService != null)
					EudService.OnCallMouseMove(this, e);

				// The owner is scrolled by this move's offset before the cursor is updated.
				if (_isActivePanMode)
				{
					UpdateScrollPosition(e.X, e.Y);
				}

				if (BehaviorService.MouseMode == MouseMode.Pan || _isActivePanMode)
				{
				    Cursor = _isActivePanMode ? ClickCursor : DefaultCursor;
					base.OnMouseMove(e);
					return;
				}

				try
				{
					// While captured, every move goes to the tracking state, and hover hit testing
					// is skipped.
					if (Capture)
					{
						trackingInfo.OnMouseMoveSelectedGlyphs(e);
						return;
					}

					// Once the pointer leaves the drag box with the left button down, the drag or
					// resize begins.
					if ((e.Button & MouseButtons.Left) == MouseButtons.Left && trackingInfo.Track(new Point(e.X, e.Y)))
					{
						if (_lastClickedGlyph != null
							&& (IsShiftPressed || IsControlPressed)
							&& BehaviorService.SelectionService != null
							&& trackingInfo.Cursor == Cursors.SizeAll)
						{
							object selection = _lastClickedGlyph.Component;
							SelectionTypes selectionType = ProcessSelection(_lastClickedGlyph, e.Button, ref selection);
							bool selectionNeedsChange = !IsReportOrSection(selection);

							bool glyphAlreadySelected = BehaviorService.SelectionService.GetComponentSelected(_lastClickedGlyph.Component);

							if (selectionNeedsChange && !glyphAlreadySelected)
							{
								BehaviorService.SelectionService.SetSelectedComponents(new object[] { selection }, selectionType);
								// A Shift or Control press on an unselected glyph adds it to the
								// selection before the drag. Refresh makes tracking pick up the
								// enlarged selection.
								trackingInfo.Refresh();
							}
						}
						StartCapture();
					}

					Glyph activeGlyph;
					Cursor c = HitTestAdorners(new Point(e.X, e.Y), null, out activeGlyph);

					// Enter and leave are raised only when the hovered glyph changes, with leave
					// sent to the previous glyph first.
					if (activeGlyph != null)
					{
						if (_lastEnteredGlyph == null)
						{
							_lastEnteredGlyph = activeGlyph;
							activeGlyph.Behavior.OnMouseEnter(activeGlyph);
						}
						else if (_lastEnteredGlyph != activeGlyph)
						{
							_lastEnteredGlyph.Behavior.OnMouseLeave(_lastEnteredGlyph);
							activeGlyph.Behavior.OnMouseEnter(activeGlyph);
							_lastEnteredGlyph = activeGlyph;
						}
					}

					Point point = new Point(e.X, e.Y);
					// Outside tracking, the hovered glyph's behavior receives the move between the
					// constraint service's begin and end move calls.
					if ((c != null) && (!trackingInfo.TrackingMove) && (!trackingInfo.TrackingSize)
						&& (activeGlyph != null) && (activeGlyph.Behavior != null))
					{
						BehaviorService.DesignSurfaceConstraintsService.BeginMoveCapture(e.Button, point);
						activeGlyph.Behavior.OnMouseMove(activeGlyph, e.Button, point);
						BehaviorService.DesignSurfaceConstraintsService.EndMoveCapture(e.Button, point);
					}

					// Over a container that accepts the current toolbox item, the default cursor
					// becomes a creation cursor.
					if (c == Cursors.Default && activeGlyph != null && BehaviorService.CurrentToolboxItem != null
						&& activeGlyph.Behavior != null && activeGlyph.Behavior.GetType() != typeof(TransparentBehavior))
					{
						if (activeGlyph.ComponentDesigner is IReportItemCompositeDesigner acceptingDesigner)
						{
							ToolboxItem item = BehaviorService.CurrentToolboxItem;
							// The type is loaded from the toolbox item's type and assembly names
							// joined by a comma.
							Type type = Type.GetType(string.Format(@"{0},{1}", item.TypeName, item.AssemblyName));
							if ((bool)acceptingDesigner.CanAccept(point, type))
							{
								// Cursor.Current is used when the toolbox service's SetCursor
								// returns true; otherwise a crosshair is shown.
								c = BehaviorService.ToolboxService.SetCursor() ? Cursor.Current : Cursors.Cross;
							}
						}
					}

					// A miss shows the default arrow.
					Cursor = c == null ? Cursors.Default : c;
				}
				finally
				{
					base.OnMouseMove(e);
				}
			}

			/// <summary>
			/// Computes the offset since the last pan step and stores the new position.
			/// </summary>
			private void UpdateScrollPosition(int x, int y)
			{
				int dragOffsetX = x - _lastMousePosition.X;
				int dragOffsetY = y - _lastMousePosition.Y;
				_lastMousePosition.X = x;
				_lastMousePosition.Y = y;

				Point sp = _owner.ScrollPosition;

				// Subtracting the offset moves the content with the pointer. Dragging 10 px right
				// and 5 px down changes ScrollPosition by (-10, -5).
				_owner.ScrollPosition = new Point(sp.X - (dragOffsetX), sp.Y - (dragOffsetY));
			}

			#region EventProcessing
			internal bool PreProcessMouseWheel(MouseEventArgs e)
			{
				// Only Control with the wheel, outside capture, zooms. Otherwise it returns false
				// and the caller handles the wheel.
				if (Capture || (ModifierKeys & Keys.Control) != Keys.Control)
					return false;

				// e.Delta / 120 is the number of ticks relative to windows default (for normal mice this will be 1, -1)
				BehaviorService._conversionService.IncrementScale(e.Delta / MouseWheelDelta);
				return true;
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);
				if (EudService != null)
					EudService.OnCallMouseEnter(this, e);
			}

			protected override void OnMouseHover(EventArgs e)
			{
				base.OnMouseHover(e);
				if (EudService != null)
					EudService.OnCallMouseHover(this, e);
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				if (EudService != null)
					EudService.OnCallMouseLeave(this, e);
			}

			protected override void OnMouseDoubleClick(MouseEventArgs e)
			{
				base.OnMouseDoubleClick(e);
				if (EudService != null)
					EudService.OnCallMouseDoubleClick(this, e);
			}

			protected override void OnClick(EventArgs e)
			{
				base.OnClick(e);
				if (EudService != null)
					EudService.OnCallClick(this, e);
			}

			protected override void OnMouseClick(MouseEventArgs e)
			{
				base.OnMouseClick(e);
				if (EudService != null)
					EudService.OnCallMouseClick(this, e);
			}

			protected override void OnDoubleClick(EventArgs e)
			{
				base.OnDoubleClick(e);
				if (EudService != null)
					EudService.OnCallDoubleClick(this, e);
			}

			/// <summary>
			/// Combines the key code from the message's wParam with the modifier state read live
			/// through GetKeyState. For example, the Delete key pressed while Control is down
			/// yields Keys.Delete | Keys.Control.
			/// </summary>
			private static KeyEventArgs CreateKeyEventArgs(int keyData)
			{
				Keys keyCode = (Keys)keyData & Keys.KeyCode;
				int modifier = 0;

				// Get the current state of modifier keys
				short modifierDown = NativeMethods.GetKeyState((int)Keys.ShiftKey);
				// GetKeyState returns a negative value when the key is down, because its high bit
				// is set.
				if (modifierDown < 0)
					modifier |= (int)Keys.Shift;
				modifierDown = NativeMethods.GetKeyState((int)Keys.ControlKey);
				if (modifierDown < 0)
					modifier |= (int)Keys.Control;
				modifierDown = NativeMethods.GetKeyState((int)Keys.Menu);
				if (modifierDown < 0)
					modifier |= (int)Keys.Alt;

				return new KeyEventArgs((Keys)((int)keyCode | modifier));
			}


			/// <summary>
			/// Process the keys from IMessageFilter implementer
			/// OnMouseWheel results in this and does no pass messages to OnKeyDown
			/// </summary>
			internal bool ProcessKeyDown(Message msg)
			{
				// The glyph behaviors set Handled; the caller learns from it whether the key was
				// consumed.
				KeyEventArgs keyEventArgs = CreateKeyEventArgs((int)msg.WParam);
				KeyDownHandler(keyEventArgs);
				return keyEventArgs.Handled;
			}

			/// <summary>
			/// Handle the keystrokes when the adornerwindow has focus
			/// </summary>
			/// <param name="msg"></param>
			public override bool PreProcessMessage(ref Message msg)
			{
				// Returning true stops the key message from being processed further; all other
				// messages return false.
				switch (msg.Msg)
				{
					case 0x0100://WM_KEYDOWN 
						return HandleKeyDownMessage(msg);
					case 0x0101://WM_KEYUP
						return HandleKeyUpMessage(msg);
					case 0x0102://WM_CHAR
						return HandleKeyPressMessage(msg);
				}

				return false;
			}

			/// <summary>
			/// Key presses are forwarded only, and are never consumed.
			/// </summary>
			private bool HandleKeyPressMessage(Message msg)
			{
				KeyPressEventArgs keyPressEventArgs = new KeyPressEventArgs((char)msg.WParam);
				if (EudService != null)
					EudService.OnCallKeyPress(this, keyPressEventArgs);
				return false;
			}

			/// <summary>
			/// During capture, releasing Control re-runs drag feedback for the new modifier state
			/// and consumes the key.
			/// </summary>
			private bool HandleKeyUpMessage(Message msg)
			{
				KeyEventArgs keyEventArgs = CreateKeyEventArgs((int)msg.WParam);
				if (EudService != null)
					EudService.OnCallKeyUp(this, keyEventArgs);
				if (Capture)
				{
					if (msg.WParam.ToInt32() == (int)Keys.ControlKey)
					{
						// Just force everybody to redo their feedback with the new CTRL state
						trackingInfo.GetFeedback();
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// During capture, Control re-runs drag feedback and Escape ends capture. Ending with
			/// no mouse data sends drag leave instead of a drop. Outside capture, Escape selects
			/// the parent item.
			/// </summary>
			private bool HandleKeyDownMessage(Message msg)
			{
				KeyEventArgs keyEventArgs = CreateKeyEventArgs((int)msg.WParam);
				if (EudService != null)
					EudService.OnCallKeyDown(this, keyEventArgs);

				if (Capture)
				{
					if (msg.WParam.ToInt32() == (int)Keys.ControlKey)
					{
						// Just force everybody to redo their feedback with the new CTRL state
						trackingInfo.GetFeedback();
						return true;
					}

					if (msg.WParam.ToInt32() == (int)Keys.Escape)
					{
						EndCapture(null);
						return true;
					}
				}
				else if (msg.WParam.ToInt32() == (int)Keys.Escape)
				{
					// The result of ParentSelection decides whether Escape is consumed.
					return ParentSelection();
				}
				return false;
			}

			/// <summary>
			/// Moves the primary selection to the nearest enclosing item. It returns false when
			/// there is nothing selected, when the selection is a body, header/footer or page
			/// descriptor, or when no distinct parent is found.
			/// </summary>
			private bool ParentSelection()
			{
				ICoreSelectionTrackService selectionService = DesignerHost.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
				if (selectionService == null)
					return false;
				object selection = selectionService.PrimarySelection;
				if (selection == null || selection is Body || selection is PageHeaderFooter || selection is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.PageDescriptor)
					return false;
				// The fixed page designer lets a Page on the way up be replaced by its page
				// descriptor.
				IComponent parent = GetParentItem(selection, Utils.GetFplDesigner(_owner.PageReport.Report, DesignerHost));
				if (parent == null || parent == selection)
					return false;
				selectionService.SetSelectedComponents(new IComponent[] { parent }, SelectionTypes.Replace);
				return true;
			}

			/// <summary>
			/// Climbs from selection through item-child and component parents until it reaches a
			/// report item, body, page header/footer or page descriptor. It returns null when the
			/// chain ends first.
			/// </summary>
			private static IComponent GetParentItem(object selection, FixedPageDesigner fplDesigner)
			{
				object current = selection;
				do
				{
					if (current is IReportItemChild)
						current = (current as IReportItemChild).Parent;
					else if (current is IReportComponent)
						current = (current as IReportComponent).Parent;
					else
						current = null;
					// A Page is swapped for the page descriptor that wraps it. When none matches,
					// current becomes null and the climb ends.
					if (fplDesigner != null && current is Page page)
					{
						current = fplDesigner.PageDescriptors.FirstOrDefault(pageDescriptor => pageDescriptor.Page == page);
					}
				} while (current != null && !(current is ReportItem || current is Body || current is PageHeaderFooter || current is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.PageDescriptor));
				return current as IComponent;
			}

			//For the time being, the Arrow Key KeyDown events are triggered for Glyphs. A better implementation might use 
			//the Behaviour concept to route the keyEvents to the responsible Glyphs.
			private void KeyDownHandler(KeyEventArgs e)
			{
				// Keys are ignored without a host, selection service or UI service, and while an
				// in-place editor or text editor of the primary selection has focus.
				if (DesignerHost == null || BehaviorService.SelectionService == null)
					return;

				if (BehaviorService.CoreUIService == null)
					return;

				if (BehaviorService.SelectionService.PrimarySelection is IComponent selectionComponent)
				{
					RichTextBox inPlaceEdit = BehaviorService.CoreUIService.GetInPlaceEditor(DesignerHost.GetDesigner(selectionComponent) as ReportComponentDesigner);
					if (inPlaceEdit != null && inPlaceEdit.Focused)
						return;

					ITextEditorDesigner itemDesigner = DesignerHost.GetDesigner(selectionComponent) as ITextEditorDesigner;
					if (itemDesigner != null && itemDesigner.TextEditor.Active && itemDesigner.TextEditor.Focused)
						return;
				}


				// The key goes to the selection's glyph behavior. Unless handled, it then goes to
				// each parent designer's control glyph in turn, up to the root.
				if (BehaviorService.SelectionService.PrimarySelection is IComponent comp)
				{
					var g = FindComponentGlyph(comp, BehaviorService, DesignerHost);
					// Propogate the call up the hierarchy instead of passing it designer to designer
					// action 1 - need to pass the arrowkey event to the glyph so that it can perform some size calculations
					// action 2 - need to allow the glyph to send a PassThroughOnArrowKeyMessage when the superparent needs to be moved instead
					while (g != null)
					{
						g.Behavior.OnKeyDown(g, e);

						if (e.Handled)

							break;

						// The climb stops at a glyph whose designer is not a
						// ReportComponentDesigner or has no parent.
						g = g.ComponentDesigner is ReportComponentDesigner parentDesigner && (parentDesigner = parentDesigner.Parent) != null
								 ? parentDesigner.ControlGlyph
								 : null;
					}
				}
			}
			#endregion

			/// <summary>
			/// Each drag entering the window gets a new tracker, which finds the initial target at
			/// once.
			/// </summary>
			protected override void OnDragEnter(DragEventArgs drgevent)
			{
				dragDropTracker = new AdornerDragDropTracker(this, drgevent);
				base.OnDragEnter(drgevent);
				if (EudService != null)
					EudService.OnCallDragEnter(this, drgevent);
			}

			/// <summary>
			/// The tracker sends drag leave to its target and is dropped, then the logical
			/// selection is synchronised.
			/// </summary>
			protected override void OnDragLeave(EventArgs e)
			{
				if (dragDropTracker != null)
				{
					dragDropTracker.DragLeave();
					dragDropTracker = null;
				}
				BehaviorService.SelectionService.SynchronizeLogicalSelection();
				base.OnDragLeave(e);
				if (EudService != null)
					EudService.OnCallDragLeave(this, e);
			}

			/// <summary>
			/// The base handler runs only when no tracker exists, the pointer has not moved, or
			/// nothing accepts the drag.
			/// </summary>
			protected override void OnDragOver(DragEventArgs drgevent)
			{
				if (dragDropTracker == null || !dragDropTracker.DragOver(drgevent))
					base.OnDragOver(drgevent);
				if (EudService != null)
					EudService.OnCallDragOver(this, drgevent);
			}

			/// <summary>
			/// A drop without a tracker is ignored, including the forwarding.
			/// </summary>
			protected override void OnDragDrop(DragEventArgs drgevent)
			{
				if (dragDropTracker == null)
					return;

				dragDropTracker.Drop(drgevent);

				// After the drop the selection frame is shown again and the logical selection is
				// cleared.
				ITrackSelectionService trackSelectionService = BehaviorService.GetTrackSelectionService();
				if (trackSelectionService != null)
					trackSelectionService.ShowFrame();

				BehaviorService.SelectionService.LogicalSelection = null;
				if (EudService != null)
					EudService.OnCallDragDrop(this, drgevent);
			}
			#endregion

			private void OnOwnerBoundsChanged(object sender, EventArgs e)
			{
				AdjustBounds();
			}

			/// <summary>
			/// Matches the owner's bounds, minus any visible scroll bar of the sections panel. For
			/// an 800 by 600 owner with a visible vertical bar 17 px wide, the result is 783 by
			/// 600.
			/// </summary>
			internal void AdjustBounds()
			{
				if (_owner == null)
					return;

				Rectangle bounds = _owner.Bounds;
				if (_owner.SectionsPanel is Panel sectionsPanel)
				{
					// leave the owner's scroll bars uncovered
					if (sectionsPanel.HorizontalScroll.Visible)
						bounds.Height -= SystemInformation.HorizontalScrollBarHeight;
					if (sectionsPanel.VerticalScroll.Visible)
						bounds.Width -= SystemInformation.VerticalScrollBarWidth;
				}
				Bounds = bounds;
			}

			protected override void OnSizeChanged(EventArgs e)
			{
				base.OnSizeChanged(e);
				if (EudService != null)
					EudService.OnCallSizeChanged(this, e);
			}

			protected override void OnMouseWheel(MouseEventArgs e)
			{
				base.OnMouseWheel(e);
				if (EudService != null)
					EudService.OnCallMouseWheel(this, e);
			}

			protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
			{
				base.OnGiveFeedback(gfbevent);
				if (EudService != null)
					EudService.OnCallGiveFeedback(this, gfbevent);
			}

			/// <summary>
			/// Per-gesture state for a press on a glyph. It records which glyphs move or resize
			/// together, which to skip in hit tests, the drag box the pointer must leave, and the
			/// current drop target held in containerGlyph.
			/// </summary>
			private struct TrackingInfo
			{
				private GlyphCollection selectedGlyphs;
				private GlyphCollection skipGlyphs;
				private Rectangle dragBoxFromMouseDown;
				private readonly AdornerWindow adornerWindow;
				private IDesignSurfaceConstraintsService constraintService;
				private Cursor cursor;
				private Point point;
				private SizeMoveCapabilities capabilities;
				private bool trackingSize;
				private bool trackingMove;
				private DragDropEffects targetEffects;
				private Glyph containerGlyph;

				public TrackingInfo(AdornerWindow adornerWindow, Glyph currentGlyph, Cursor cursor, Point point)
				{
					// Every field is cleared first, so the struct is fully assigned before
					// Initialize reads it.
					this = default(TrackingInfo);
					if (adornerWindow == null || adornerWindow.BehaviorService == null)
						throw new ArgumentNullException("adornerWindow");

					this.adornerWindow = adornerWindow;
					this.cursor = cursor;
					this.point = point;

					containerGlyph = currentGlyph;

					Initialize();
				}

				internal void Refresh()
				{
					Initialize();
				}

				/// <summary>
				/// Rebuilds the state from containerGlyph, the press point and the cursor. The
				/// capabilities come from the glyph's behavior. A set with both move and size
				/// counts as sizing, and moving is tracked only without size.
				/// </summary>
				private void Initialize()
				{
					trackingMove = false;
					trackingSize = false;
					capabilities = SizeMoveCapabilities.None;
					targetEffects = DragDropEffects.None;
					selectedGlyphs = new GlyphCollection();
					constraintService = adornerWindow.BehaviorService.DesignSurfaceConstraintsService;

					if (this.containerGlyph == null)
					{
						Trace.TraceError("There is no current glyph to track mouse events for");
						capabilities = SizeMoveCapabilities.None;
					}
					else
					{
						capabilities = this.containerGlyph.Behavior.GetSizeMoveCapabilities(containerGlyph, point, cursor);
					}

					trackingMove = (capabilities & SizeMoveCapabilities.CanMove) != 0 && (capabilities & SizeMoveCapabilities.CanSize) == 0;
					trackingSize = (capabilities & SizeMoveCapabilities.CanSize) != 0;

					// Compute the drag rectangle, it will be used to figure out when to start dragging. 
					if (trackingMove || trackingSize)
					{
						Size dragSize;
						if (trackingSize)
						{
							dragSize = SystemInformation.DragSize;
						}
						else
						{
							// Track borders around control
							dragSize = new Size(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);
						}
						// The box is centred on the press point. It uses the system drag size for
						// resizing and twice the selection frame size for moving. With a 4 by 4
						// drag size at (100,50), the box is (98,48,4,4).
						dragBoxFromMouseDown = new Rectangle(new Point(point.X - (dragSize.Width / 2), point.Y - (dragSize.Height / 2)), dragSize);

						//store all selected glyphs in GlyphCollection
						RememberSelectedGlyphs(containerGlyph, adornerWindow.BehaviorService._defaultAdorner);
						//store only selected glyphs which paint size handles on the surface - don't take the "fixed size" controls, because "trackFrameOnly"
						RememberSkipGlyphs(containerGlyph);
					}
					else
						dragBoxFromMouseDown = Rectangle.Empty;

					// With no remembered glyphs, neither mode is tracked, and moves go to the
					// pressed glyph's behavior.
					if (SelectedGlyphs.Count == 0)
					{
						trackingMove = false;
						trackingSize = false;
					}
				}

				private GlyphCollection SelectedGlyphs => selectedGlyphs;

				private GlyphCollection SkipGlyphs => skipGlyphs;

				public Cursor Cursor => cursor;

				public bool TrackingSize => trackingSize;

				public bool TrackingMove => trackingMove;

				/// <summary>
				/// True once the point leaves the drag box. When neither mode is tracked the box is
				/// empty, so any point counts as outside.
				/// </summary>
				public bool Track(Point point)
				{
					if ((SelectedGlyphs == null || SelectedGlyphs.Count == 0) &&
						containerGlyph == null)
						return false;
					return !dragBoxFromMouseDown.Contains(point);
				}

				/// <summary>
				/// Starts the drag or the resize. With neither mode, it still returns true when a
				/// container glyph exists, so later moves reach that glyph's behavior.
				/// </summary>
				public bool StartTrackingSelectedGlyphs()
				{
					if ((SelectedGlyphs == null || SelectedGlyphs.Count == 0) &&
						containerGlyph == null)
						return false;

					if (TrackingMove)
						BeginDragSelectedGlyphs();
					else if (TrackingSize)
						OnMouseSizeCaptureSelectedGlyphs();
					return true;
				}

				/// <summary>
				/// Routes a captured move to dragging, resizing, or the pressed glyph's own
				/// behavior.
				/// </summary>
				public void OnMouseMoveSelectedGlyphs(MouseEventArgs e)
				{
					if (TrackingMove)
						DragOverSelectedGlyphs(new Point(e.X, e.Y));
					else if (TrackingSize)
					{
						//Used for Cursor depending on current tracking value
						adornerWindow.Cursor = cursor;
						// The cursor from the press is kept during the resize.
						ResizeSelectedGlyphs(e);
					}
					else
					{
						//track the results
						if (containerGlyph != null && containerGlyph.Behavior != null)
						{
							containerGlyph.Behavior.OnMouseMove(containerGlyph, e.Button, new Point(e.X, e.Y));
						}
					}
				}

				/// <summary>
				/// A null e comes from Escape or lost capture. The fallback mouse-up then uses the
				/// live button state.
				/// </summary>
				public void StopTrackingSelectedGlyphs(MouseEventArgs e)
				{
					if (TrackingMove)
						EndDragSelectedGlyphs(e);
					else if (TrackingSize)
						EndSizeSelectedGlyphs(e);
					else
					{
						if (containerGlyph != null && containerGlyph.Behavior != null)
						{
							MouseButtons buttons = e != null ? e.Button : Control.MouseButtons;
							containerGlyph.Behavior.OnMouseUp(containerGlyph, buttons);
						}
					}
				}

				/// <summary>
				/// Re-runs drag over at the current pointer position. It does nothing outside a
				/// move.
				/// </summary>
				public void GetFeedback()
				{
					if (TrackingMove)
						DragOverSelectedGlyphs(adornerWindow.PointToClient(Control.MousePosition));
				}

				/// <summary>
				/// Ends a resize by sending mouse up and lose capture to each glyph's behavior,
				/// then notifies the constraint behaviour. All of this runs inside one transaction
				/// on the first selected glyph's designer, and is skipped when its component is no
				/// longer sited.
				/// </summary>
				private void EndSizeSelectedGlyphs(MouseEventArgs e)
				{
					if (SelectedGlyphs.Count == 0)
						return;

					var designer = SelectedGlyphs[0].ComponentDesigner as ReportComponentDesigner;
					if (designer == null)
						return;
					if (designer.Component == null || designer.Component.Site == null)
					{
						_ = designer.IsDisposed;
						return;
					}

					designer.StartTransaction();
					try
					{
						foreach (Glyph glyph in SelectedGlyphs)
						{
							if (glyph != null)
							{
								DefaultControlBehavior cBehavior = glyph.Behavior as DefaultControlBehavior;
								if (cBehavior != null)
								{
									cBehavior.OnMouseUp(glyph, e != null ? e.Button : MouseButtons.None);
									cBehavior.OnLoseCapture(glyph, EventArgs.Empty);
								}
							}
						}

						constraintService.SizeMoveBehaviour.OnLoseCapture(SelectedGlyphs[0], EventArgs.Empty);
					}
					finally
					{
						designer.EndTransaction();
					}
				}


				/// <summary>
				/// The constraint behaviour is told once, with the first glyph. Then each default
				/// control behavior may adjust the shared size arguments.
				/// </summary>
				private void OnMouseSizeCaptureSelectedGlyphs()
				{
					MouseSizeCaptureEventArgs sizeArgs = new MouseSizeCaptureEventArgs(capabilities, point);

					// Call OnMouseSizeCapture only once
					if (SelectedGlyphs.Count > 0)
						constraintService.SizeMoveBehaviour.OnMouseSizeCapture(SelectedGlyphs[0], sizeArgs);

					foreach (Glyph glyph in SelectedGlyphs)
					{
						if (glyph != null)
						{
							DefaultControlBehavior cBehavior = glyph.Behavior as DefaultControlBehavior;
							if (cBehavior != null)
							{
								// Call OnMouseSizeCapture for each selected glyph. This will alter the capabilities, used for the current resizing.
								cBehavior.OnMouseSizeCapture(glyph, sizeArgs);
							}
						}
					}
				}

				/// <summary>
				/// The per-glyph moves are bracketed by one begin and one end resize capture per
				/// mouse event. Glyphs whose component is no longer sited are skipped.
				/// </summary>
				private void ResizeSelectedGlyphs(MouseEventArgs e)
				{
					// Call Begin/End move capture only once
					if (SelectedGlyphs.Count > 0)
						constraintService.BeginResizeCapture(e.Button, new Point(e.X, e.Y));

					foreach (Glyph glyph in SelectedGlyphs)
					{
						if (glyph != null)
						{
							DefaultControlBehavior cBehavior = glyph.Behavior as DefaultControlBehavior;
							if (cBehavior != null && glyph.Component != null && glyph.Component.Site != null)
							{
								cBehavior.OnMouseMove(glyph, e.Button, new Point(e.X, e.Y));
							}
						}
					}

					// Call Begin/End move capture only once
					if (SelectedGlyphs.Count > 0)
						constraintService.EndResizeCapture(e.Button, new Point(e.X, e.Y));
				}

				/// <summary>
				/// The first drop target is the parent designer's control glyph of the first
				/// selected glyph. The constraint behaviour and that glyph's behavior get drag
				/// enter at the press point, and the effect they report is kept.
				/// </summary>
				private void BeginDragSelectedGlyphs()
				{
					targetEffects = DragDropEffects.None;

					if (SelectedGlyphs.Count == 0)
						return;

					ReportComponentDesigner selectedComponentDesigner = SelectedGlyphs[0].ComponentDesigner as ReportComponentDesigner;
					ReportComponentDesigner parentDesigner = selectedComponentDesigner?.Parent;
					// When the parent has no control glyph or behavior, the drag does not start
					// and no glyph receives OnBeginDrag.
					if (parentDesigner == null ||
						parentDesigner.ControlGlyph == null ||
						parentDesigner.ControlGlyph.Behavior == null)
						return;

					foreach (Glyph glyph in SelectedGlyphs)
					{
						glyph.Behavior.OnBeginDrag(glyph, EventArgs.Empty);
					}

					containerGlyph = parentDesigner.ControlGlyph;

					DragEventArgs e = GetDragEventArgs(point);
					constraintService.SizeMoveBehaviour.OnDragEnter(containerGlyph, e);
					parentDesigner.ControlGlyph.Behavior.OnDragEnter(containerGlyph, e);
					targetEffects = e.Effect;
				}

				private void DragOverSelectedGlyphs(Point point)
				{
					var currentBehavior = containerGlyph == null ? null : containerGlyph.Behavior;
					var collaborator = containerGlyph;

					// Hit testing skips the dragged glyphs. The out parameter updates
					// containerGlyph before it is mapped to a drop target.
					Cursor cursor = adornerWindow.HitTestAdorners(point, SkipGlyphs, out containerGlyph);
					containerGlyph = Utils.GetDragTargetGlyph(containerGlyph);

					//check if cursor does not hit behavior, or glyph is null
					if (cursor == null || containerGlyph == null || containerGlyph.Behavior == null)
					{
						if (currentBehavior != null)
							currentBehavior.OnDragLeave(collaborator, EventArgs.Empty);

						adornerWindow.Cursor = Cursors.No;

						return;
					}

					// Leave and enter are exchanged only when the target's behavior changes. Drag
					// enter uses the original press point.
					if (currentBehavior != containerGlyph.Behavior)
					{
						if (currentBehavior != null)
							currentBehavior.OnDragLeave(collaborator, EventArgs.Empty);
						containerGlyph.Behavior.OnDragEnter(containerGlyph, GetDragEventArgs(this.point));
					}

					DragEventArgs dragOverArgs = GetDragEventArgs(point);
					adornerWindow.BehaviorService.DesignSurfaceConstraintsService.BeginMoveCapture(MouseButtons.None, point);
					adornerWindow.BehaviorService.DesignSurfaceConstraintsService.SizeMoveBehaviour.OnDragOver(containerGlyph, dragOverArgs);
					containerGlyph.Behavior.OnDragOver(containerGlyph, dragOverArgs);
					targetEffects = dragOverArgs.Effect;

					// A target that allows neither copy nor move shows the No cursor; otherwise it
					// gives its own feedback.
					if ((targetEffects & (DragDropEffects.Copy | DragDropEffects.Move)) == 0)
					{
						adornerWindow.Cursor = Cursors.No;
					}
					else
					{
						containerGlyph.Behavior.OnGiveFeedback(containerGlyph, new GiveFeedbackEventArgs(targetEffects, false));
					}
					adornerWindow.BehaviorService.DesignSurfaceConstraintsService.EndMoveCapture(MouseButtons.None, point);
				}

				/// <summary>
				/// Every dragged glyph gets mouse up first. The drop then happens only when the
				/// release point still hits the same target glyph as the last drag over.
				/// </summary>
				private void EndDragSelectedGlyphs(MouseEventArgs e)
				{
					if (SelectedGlyphs != null)
					{
						foreach (Glyph glyph in SelectedGlyphs)
						{
							glyph.Behavior.OnMouseUp(glyph, e != null ? e.Button : MouseButtons.None);
						}
					}
					Glyph lastGlyph;
					Behavior lastBehavior;
					// Without mouse data the drag is abandoned, and the current target gets drag
					// leave.
					if (e == null)
					{
						if (containerGlyph != null && containerGlyph.Behavior != null)
						{
							containerGlyph.Behavior.OnDragLeave(containerGlyph, EventArgs.Empty);
						}
						return;
					}

					lastGlyph = containerGlyph;
					lastBehavior = containerGlyph == null ? null : containerGlyph.Behavior;

					Cursor cursor = adornerWindow.HitTestAdorners(new Point(e.X, e.Y), SkipGlyphs, out containerGlyph);
					containerGlyph = Utils.GetDragTargetGlyph(containerGlyph);

					//Check if the mouse is over the Behavior and the glyph that started the drag continues to be selected
					if (cursor == null || containerGlyph == null || containerGlyph.Behavior == null || containerGlyph != lastGlyph)
					{
						if (lastBehavior != null)
							lastBehavior.OnDragLeave(lastGlyph, EventArgs.Empty);
						return;
					}

					// The drop is made at the release point.
					DragEventArgs dragDropArgs = GetDragEventArgs(new Point(e.X, e.Y));
					containerGlyph.Behavior.OnDragDrop(containerGlyph, dragDropArgs);
				}

				/// <summary>
				/// The selected glyph collection itself is the drag data. Copy and move are
				/// allowed, and the initial effect is None.
				/// </summary>
				private DragEventArgs GetDragEventArgs(Point point)
				{
					return new DragEventArgs(new DataObject(SelectedGlyphs), Behavior.GetKeyState(),
						point.X, point.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);
				}

				/// <summary>
				/// A glyph that is not a body glyph is tracked alone. A body glyph collects every
				/// selected body glyph in the default adorner whose designer shares its parent, so
				/// items under different parents are not dragged together.
				/// </summary>
				private void RememberSelectedGlyphs(Glyph selectedGlyph, Adorner adorner)
				{
					if (adorner == null)
						return;

					if (selectedGlyph == null)
						return;

					if (!(selectedGlyph is ControlBodyGlyph selectedControl))
					{
						selectedGlyphs.Add(selectedGlyph);
						return;
					}

					foreach (var glyph in adorner.Glyphs)
					{
						if (!(glyph is Glyph g) || !(g is ControlBodyGlyph cBodyGlyph))
							continue;
						var adored = cBodyGlyph.ComponentDesigner as ReportComponentDesigner;

						// add the selected glyphs that have the same parent
						if (adored != null && adored.IsComponentSelected
							&& selectedControl.ComponentDesigner != null
							&& selectedControl.ComponentDesigner.Parent == cBodyGlyph.ComponentDesigner.Parent)
							selectedGlyphs.Add(cBodyGlyph);
					}
				}

				/// <summary>
				/// The skip list is the tracked glyphs plus the first fixed-size glyph of the
				/// pressed component, if one exists.
				/// </summary>
				private void RememberSkipGlyphs(Glyph selectedGlyph)
				{
					skipGlyphs = new GlyphCollection();
					skipGlyphs.AddRange(SelectedGlyphs);

					if (selectedGlyph == null)
						return;

					if (!(selectedGlyph is ControlBodyGlyph selectedControl))
						return;

					foreach (Adorner monitor in adornerWindow.BehaviorService.Adorners)
					{
						foreach (Glyph glyph in monitor.Glyphs)
						{
							//Check to see whether the Glyph is Control Glyph and the component is selected component?

							if (glyph is FixedSizeGlyph && selectedControl.Component == glyph.Component)
							{
								skipGlyphs.Add(glyph);
								return;
							}
						}
					}
				}
			}

			#region Drag Drop Support
			/// <summary>
			/// Follows one external drag from enter to drop or leave. Event points arrive in screen
			/// space and are converted to window space; the tracker keeps the last point and the
			/// glyph whose behavior owns the drag.
			/// </summary>
			private sealed class AdornerDragDropTracker
			{
				private readonly AdornerWindow adornerWindow;
				private Point point;
				private Glyph currentGlyph;

				public AdornerDragDropTracker(AdornerWindow adornerWindow, DragEventArgs drgevent)
				{
					this.adornerWindow = adornerWindow;
					point = adornerWindow.ScreenToWindow(new Point(drgevent.X, drgevent.Y));

					// The initial target is the glyph hit directly. DragOver later maps hits
					// through Utils.GetDragTargetGlyph.
					if (adornerWindow.HitTestAdorners(point, null, out currentGlyph) != null &&
						currentGlyph != null && currentGlyph.Behavior != null)
					{
						DragEventArgs mappedEvent = new DragEventArgs
							(
							drgevent.Data,
							drgevent.KeyState,
							point.X,
							point.Y,
							drgevent.AllowedEffect,
							drgevent.Effect
							);

						adornerWindow.BehaviorService.DesignSurfaceConstraintsService.SizeMoveBehaviour.OnDragEnter(currentGlyph, mappedEvent);
						currentGlyph.Behavior.OnDragEnter(currentGlyph, mappedEvent);
						// The behavior's chosen effect is copied back to the original event.
						drgevent.Effect = mappedEvent.Effect;
					}
				}

				/// <summary>
				/// Does nothing when drag enter found no target.
				/// </summary>
				public void Drop(DragEventArgs drgevent)
				{
					if (currentGlyph == null || currentGlyph.Behavior == null)
						return;
					point = adornerWindow.ScreenToWindow(new Point(drgevent.X, drgevent.Y));
					DragEventArgs mappedEvent = new DragEventArgs
						(
						drgevent.Data,
						drgevent.KeyState,
						point.X,
						point.Y,
						drgevent.AllowedEffect,
						drgevent.Effect
						);

					adornerWindow.BehaviorService.DesignSurfaceConstraintsService.SizeMoveBehaviour.OnDragDrop(currentGlyph, mappedEvent);
					currentGlyph.Behavior.OnDragDrop(currentGlyph, mappedEvent);

					// A drop carrying toolbox data marks the toolbox item as used.
					if (adornerWindow.BehaviorService != null
						&& adornerWindow.BehaviorService.DataObjectService != null
						&& adornerWindow.BehaviorService.DataObjectService.IsToolboxData(drgevent.Data)
						)
						adornerWindow.BehaviorService.SelectedToolboxItemUsed();
				}

				/// <summary>
				/// Returns false, leaving the event to the base handler, when the pointer has not
				/// moved or nothing accepts the drag. In the latter case the old target gets drag
				/// leave.
				/// </summary>
				public bool DragOver(DragEventArgs drgevent)
				{
					Point p = adornerWindow.ScreenToWindow(new Point(drgevent.X, drgevent.Y));
					if (point == p)
						return false;
					point = p;

					Glyph oldGlyph;
					Cursor c = adornerWindow.HitTestAdorners(point, null, out oldGlyph);
					oldGlyph = Utils.GetDragTargetGlyph(oldGlyph, drgevent);
					if (c == null || oldGlyph == null || oldGlyph.Behavior == null)
					{
						if (currentGlyph != null && currentGlyph.Behavior != null)
						{
							currentGlyph.Behavior.OnDragLeave(currentGlyph, EventArgs.Empty);
						}
						return false;
					}

					DragEventArgs mappedEvent = new DragEventArgs
						(
						drgevent.Data,
						drgevent.KeyState,
						point.X,
						point.Y,
						drgevent.AllowedEffect,
						drgevent.Effect
						);

					// Leave and enter are exchanged when the behavior differs, not merely the
					// glyph. Moving between two glyphs that share one behavior raises neither.
					if (currentGlyph == null || currentGlyph.Behavior != oldGlyph.Behavior)
					{
						if (currentGlyph != null && currentGlyph.Behavior != null)
						{
							currentGlyph.Behavior.OnDragLeave(currentGlyph, EventArgs.Empty);
						}
						oldGlyph.Behavior.OnDragEnter(oldGlyph, mappedEvent);
					}

					adornerWindow.BehaviorService.DesignSurfaceConstraintsService.BeginMoveCapture(MouseButtons.None, point);
					adornerWindow.BehaviorService.DesignSurfaceConstraintsService.SizeMoveBehaviour.OnDragOver(oldGlyph, mappedEvent);
					oldGlyph.Behavior.OnDragOver(oldGlyph, mappedEvent);
					// The effect the target behavior sets is passed back, and it decides whether
					// feedback is given.
					drgevent.Effect = mappedEvent.Effect;

					if ((drgevent.Effect & (DragDropEffects.Copy | DragDropEffects.Move)) != 0)
					{
						oldGlyph.Behavior.OnGiveFeedback(oldGlyph, new GiveFeedbackEventArgs(drgevent.Effect, false));
					}


					adornerWindow.BehaviorService.DesignSurfaceConstraintsService.EndMoveCapture(MouseButtons.None, point);

					// The new target becomes current for the next drag over, drop or leave.
					currentGlyph = oldGlyph;
					return true;
				}

				/// <summary>
				/// The target behavior gets leave before the constraint behaviour.
				/// </summary>
				public void DragLeave()
				{
					if (currentGlyph == null || currentGlyph.Behavior == null)
						return;

					currentGlyph.Behavior.OnDragLeave(currentGlyph, EventArgs.Empty);
					adornerWindow.BehaviorService.DesignSurfaceConstraintsService.SizeMoveBehaviour.OnDragLeave(currentGlyph, EventArgs.Empty);
				}
			}
			#endregion
		}
		#endregion
	}
}
