/*
 * Handles mouse, keyboard and drag-and-drop input for a report item's glyph on the design surface:
 * resizing through a captured handle, moving or copying selected glyphs, and dropping data fields,
 * toolbox items or library items into a container. A size capture creates a MouseTrackingInfo
 * holding the start point and granted capabilities. Each mouse move recomputes bounds and pushes
 * them into the designer alone, and mouse up commits them inside a designer transaction or reverts
 * them. Drag events build DragDropInfo snapshots that correct the drop position and pick the
 * effect; OnDragOver draws previews and OnDragDrop hands the last snapshot to
 * MoveSelectedComponents. Both the tracking info and the stored drag info are returned to an idle
 * state once a gesture ends.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// Implements the default mouse interaction for a control.
	/// </summary>
	public class DefaultControlBehavior : TransparentBehavior
	{
		#region MouseTrackingInfo class

		/// <summary>
		/// Snapshots, when a resize capture starts, the shadow "ComponentSize" of each ancestor
		/// designer, so that once the child has been resized it can raise component-changed
		/// notifications for the containers that grew. It is only built for captures that track
		/// size.
		/// </summary>
		private sealed class ParentContainerSizeInfo
		{
			private readonly Glyph _glyph;

			/// <summary>
			/// Ordered outermost ancestor first, because GetParentInfo recurses up the chain before
			/// adding the current designer.
			/// </summary>
			private readonly List<ParentInfo> _parentInfos = new List<ParentInfo>();

			public ParentContainerSizeInfo(Glyph glyph)
			{
				_glyph = glyph;
				// With a null glyph the list stays empty and ForceParentUpdate later reports an
				// error and does nothing.
				if (glyph == null) return;
				var reportComponent = glyph.Component as ReportComponent;
				var rComponent = reportComponent;
				// A component with no site or no parent has no containers to update, so the list
				// stays empty.
				if (rComponent == null || rComponent.Site == null || rComponent.Parent == null) return;
				var site = rComponent.Site;
				if (site == null) return;

				if (!(site.GetService(typeof(IDesignerHost)) is IDesignerHost designerHost)) return;
				// The walk starts at the parent's designer, so the component being resized is not
				// itself in the list.
				if (designerHost.GetDesigner(rComponent.Parent) is ReportComponentDesigner designer)
				{
					GetParentInfo(_parentInfos, designer);
				}
			}

			#region ForceParentUpdate method
			// Should be called after a transaction
			public void ForceParentUpdate()
			{
				// Parents' size should be updated after child size is updated
				if (_parentInfos == null || _glyph?.Component?.Site == null)
				{
					Trace.TraceError("Can't use parent size information to update size property");
					return;
				}
				// Change notifications go through the resized component's site; without the
				// service nothing is reported.
				var changeService = _glyph.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService == null)
				{
					Trace.TraceError("Can't use parent size information to update size property");
					return;
				}

				// Runs outermost container first, matching the order GetParentInfo built.
				foreach (ParentInfo parentInfo in _parentInfos)
				{
					// Only containers whose live shadow size now differs from the value captured
					// at construction are reported, so an unchanged container produces no change
					// notification.
					if (parentInfo.Component != null && parentInfo.OriginalSize != parentInfo.NewSize)
					{
						var propertyDescriptor = parentInfo.SizePropertyDescriptor;
						// A designer without a "ComponentSize" descriptor is skipped silently.
						if (propertyDescriptor != null)
							changeService.OnComponentChanged(parentInfo.Component, propertyDescriptor, parentInfo.OriginalSize, parentInfo.NewSize);
					}
				}
			}
			#endregion

			#region GetParentInfo method
			/// <summary>
			/// Recurses through designer.Parent until it reaches null, adding on the way back, so
			/// the root-most designer lands first. For a text box inside a rectangle inside a body,
			/// called with the rectangle's designer, the list becomes body then rectangle.
			/// </summary>
			private static void GetParentInfo(ICollection<ParentInfo> list, ReportComponentDesigner designer)
			{
				if (list == null || designer == null)
				{
					return;
				}
				GetParentInfo(list, designer.Parent);
				list.Add(new ParentInfo(designer));
			}
			#endregion

			#region ParentInfo structure
			/// <summary>
			/// Pairs a container designer with its "ComponentSize" shadow value as it was when the
			/// capture began; NewSize re-reads the live value, so comparing the two tells whether
			/// resizing the child changed the container.
			/// </summary>
			private struct ParentInfo
			{
				private readonly ReportComponentDesigner designer;
				private readonly DesignSize size;
				public ParentInfo(ReportComponentDesigner parentDesigner)
				{
					designer = parentDesigner;
					// The original size is read once here, at capture time, and never refreshed.
					size = (DesignSize)parentDesigner.GetShadowProperty("ComponentSize");
				}

				/// <summary>
				/// Gets a new component size for the parent container.
				/// </summary>
				public DesignSize NewSize
				{
					get
					{
						// Only a default-constructed struct has no designer; it then reports an
						// empty size.
						return designer != null ? (DesignSize)designer.GetShadowProperty("ComponentSize") : default(DesignSize);
					}
				}

				/// <summary>
				/// Gets the parent container's original component size.
				/// </summary>
				public DesignSize OriginalSize
				{
					get
					{
						return size;
					}
				}

				public IComponent Component
				{
					get
					{
						return designer?.Component;
					}
				}

				/// <summary>
				/// Gets the parent container's property descriptor.
				/// </summary>
				public PropertyDescriptor SizePropertyDescriptor
				{
					get
					{
						return designer?.ShadowProperties["ComponentSize"];
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// State of the current mouse gesture: the capabilities granted when it began, the point
		/// where it began and the last mouse location seen. The parameterless constructor is the
		/// idle state used between gestures, the Point constructor starts a drag-in move, and the
		/// glyph constructor starts a resize from a handle.
		/// </summary>
		protected internal class MouseTrackingInfo
		{
			/// <summary>
			/// Non-null only for size captures made with a glyph; it is what
			/// UpdateParentContainerSize flushes.
			/// </summary>
			private readonly ParentContainerSizeInfo parentSizeInfo;
			public MouseTrackingInfo()
			{
				// With no capabilities both TrackSize and TrackMove are false, so the mouse and
				// drag handlers fall back to the base behavior.
				Capabilities = SizeMoveCapabilities.None;
			}

			public MouseTrackingInfo(Point newPoint)
			{
				// A drag entering the glyph may move but not size, so TrackMove is true and
				// TrackSize false.
				Capabilities = SizeMoveCapabilities.CanMove;
				Point = newPoint;
				// Starting LastLocation at the capture point makes a mouse move to that same point
				// count as no change.
				LastLocation = newPoint;
			}

			internal MouseTrackingInfo(Glyph glyph, MouseSizeCaptureEventArgs e)
			{
				Capabilities = e.Capabilities;
				Point = e.Point;
				LastLocation = Point;
				// TrackSize reads the Capabilities assigned above, so the snapshot must be taken
				// after that assignment.
				if (glyph != null && TrackSize)
				{
					parentSizeInfo = new ParentContainerSizeInfo(glyph);
				}
			}

			#region Properties

			internal SizeMoveCapabilities Capabilities { get; private set; }

			/// <summary>
			/// Gets the point in the parent component that the mouse captured at.
			/// </summary>
			public Point Point { get; private set; }

			/// <summary>
			/// Gets or sets the last known mouse location.
			/// </summary>
			public Point LastLocation { get; set; }

			/// <summary>
			/// Gets a value indicating whether the mouse track information is for sizing.
			/// </summary>
			public bool TrackSize
			{
				get
				{
					// Any overlap with the CanSize bits counts, so sizing along only one axis
					// still counts as size tracking.
					return (Capabilities & SizeMoveCapabilities.CanSize) != 0;
				}
			}

			/// <summary>
			/// Gets a value indicating whether the mouse track information is for moving.
			/// </summary>
			public bool TrackMove
			{
				get
				{
					return (Capabilities & SizeMoveCapabilities.CanMove) != 0;
				}
			}

			#endregion


			/// <summary>
			/// Returns the new bounds in display units based on the SizeMoveCapabilities.
			/// Used for resizing the Glyphs.
			/// </summary>
			/// <param name="glyph">The glyph to get the new bounds for.</param>
			/// <param name="delta">The difference in the mouse position.</param>
			/// <returns>The new bounds in display units.</returns>
			public virtual Rectangle GetNewBounds(Glyph glyph, Size delta)
			{
				// Computes the resized rectangle in display units from the total mouse travel
				// since capture. A capability that includes moving on an axis means the near edge
				// (left or top) is being dragged, so the position moves and the length changes the
				// opposite way; otherwise the far edge moves and only the length changes. Results
				// are clamped to minimum sizes, the container origin and, where relevant, the
				// parent's edges.
				if (glyph == null || !(glyph.ComponentDesigner is ReportComponentDesigner designer))
				{
					return Rectangle.Empty;
				}

				// Lines drop the sizing increment, so their minimum comes from the designer's
				// minimal size alone.
				var minimalLength = designer.ReportDesigner.MinimalSizingIncrement;
				if (glyph.Component is Line) minimalLength = Length.Empty;

				var containerMinimalSize = DesignSize.Empty;
				// For an item whose designer is a container with child designers, the size they
				// report replaces the other minimums, so the container cannot be shrunk below that
				// size.
				if (glyph.Component is ReportItem reportItem)
				{
					if (reportItem.Site?.GetService(typeof(IDesignerHost)) is IDesignerHost designerHost &&
						designerHost.GetDesigner(reportItem) is IReportItemContainerDesigner designers && designers.Designers != null)
					{
						containerMinimalSize = designers.Designers.GetMinimalContainerSize();
					}
				}

				Point containerOffset;
				// For a composite parent, containerOffset holds the client origin returned by the
				// parent; the left and top edges are never dragged past it.
				var oldBounds = GetOldBounds(designer, out containerOffset);
				var newBounds = oldBounds;

				var mouseDelta = delta;
				var minSize = designer.MinimalSize;
				var minimalDisplaySize = designer.ConversionService.ToDisplaySize(minSize.Width, minSize.Height);
				var minimalIncrementSize = designer.ConversionService.ToDisplaySize(minimalLength, minimalLength);
				// The minimum is the larger of the sizing increment and the designer's minimal
				// size; for example an increment of 12 display units and a minimal width of 20
				// give 20.
				var minWidthInDisplayUnits = containerMinimalSize == DesignSize.Empty
					? Math.Max(minimalIncrementSize.Width, minimalDisplaySize.Width)
					: designer.ConversionService.ToDisplayWidth(containerMinimalSize.Width);
				var minHeightInDisplayUnits = containerMinimalSize == DesignSize.Empty
					? Math.Max(minimalIncrementSize.Height, minimalDisplaySize.Height)
					: designer.ConversionService.ToDisplayWidth(containerMinimalSize.Height);
				// Used to figure out which edge's being sized
				//
				var isModifyingRight = false;
				var isModifyingBottom = false;
				var isModifyingLeft = false;
				var isModifyingTop = false;

				#region Horizontal Movement
				// Left edge dragged. With old X=100, width 80, minimum 20: a delta of +70 leaves
				// 10, below the minimum, so X=180-20=160 and width becomes 20; a delta of +30
				// gives X=130 and width 50; a delta of -150 with container X at 0 gives X=0 and
				// width 180.
				if ((Capabilities & SizeMoveCapabilities.CanMoveHorizontally) == SizeMoveCapabilities.CanMoveHorizontally)
				{
					// Mouse moved to the right.
					//
					if (mouseDelta.Width > 0)
					{
						// Can only make it a certain small amount.
						//
						if ((oldBounds.Width - mouseDelta.Width) < minWidthInDisplayUnits)
						{
							newBounds.X = oldBounds.Right - minWidthInDisplayUnits;
						}
						else
						{
							// Math.Min keeps the left edge from passing the old right edge.
							newBounds.X = Math.Min(oldBounds.Right, oldBounds.Left + mouseDelta.Width);
						}
					}
					else
					{
						// Moving left is only stopped by the container origin, never by a minimum.
						newBounds.X = Math.Max(containerOffset.X, oldBounds.Left + mouseDelta.Width);
					}

					// Width absorbs the left edge's movement so the right edge stays where it was.
					newBounds.Width += (oldBounds.Left - newBounds.Left);
					isModifyingLeft = true;
				}
				else
				{
					// Right edge dragged: width just follows the mouse and may drop below the
					// minimum until the clamp further down.
					newBounds.Width += mouseDelta.Width;
					isModifyingRight = true;
				}
				#endregion


				#region Vertical Movement
				// Same rules as the horizontal block, applied to the top edge and height.
				if ((Capabilities & SizeMoveCapabilities.CanMoveVertically) == SizeMoveCapabilities.CanMoveVertically)
				{
					// Mouse moved to the bottom.
					//
					if (mouseDelta.Height > 0)
					{
						// Can only make it a certain small amount.
						//
						if ((oldBounds.Height - mouseDelta.Height) < minHeightInDisplayUnits)
						{
							newBounds.Y = oldBounds.Bottom - minHeightInDisplayUnits;
						}
						else
						{
							newBounds.Y = Math.Min(oldBounds.Bottom, oldBounds.Top + mouseDelta.Height);
						}
					}
					else
					{
						newBounds.Y = Math.Max(containerOffset.Y, oldBounds.Top + mouseDelta.Height);
					}

					newBounds.Height += (oldBounds.Top - newBounds.Top);
					isModifyingTop = true;
				}
				else
				{
					newBounds.Height += mouseDelta.Height;
					isModifyingBottom = true;
				}
				#endregion

				// Adjust for the minimum width and height
				//
				newBounds.Width = mouseDelta.Width == 0 ? newBounds.Width : Math.Max(minWidthInDisplayUnits, newBounds.Width);
				newBounds.Height = mouseDelta.Height == 0 ? newBounds.Height : Math.Max(minHeightInDisplayUnits, newBounds.Height);

				// When the parent container's own glyph cannot be moved, the child may not extend
				// past the parent's right or bottom; with a parent 5in wide and the child at 4in,
				// the width is capped at 1in in display units.
				var designerParent = designer.Parent as ReportItemDesigner;
				if (designerParent != null && designerParent.ControlGlyph != null && !designerParent.ControlGlyph.Behavior.CanMoveGlyph(designerParent.ControlGlyph))
				{
					newBounds.Width = Math.Min(newBounds.Width, designer.ConversionService.ToDisplayWidth(designerParent.ComponentWidth - designer.ComponentLeft));
					newBounds.Height = Math.Min(newBounds.Height, designer.ConversionService.ToDisplayHeight(designerParent.ComponentHeight - designer.ComponentTop));
				}

				if (glyph.Component != null)
				{
					// Offset by containerOffset so it conforms to it's selection knobs
					//
					newBounds.Offset(-containerOffset.X, -containerOffset.Y);

					var adjustedBounds = newBounds;
					if ((Capabilities & SizeMoveCapabilities.CanSizeHorizontally) == SizeMoveCapabilities.CanSizeHorizontally)
					{
						newBounds.X = adjustedBounds.X;
						newBounds.Width = adjustedBounds.Width;
					}

					if ((Capabilities & SizeMoveCapabilities.CanSizeVertically) == SizeMoveCapabilities.CanSizeVertically)
					{
						newBounds.Y = adjustedBounds.Y;
						newBounds.Height = adjustedBounds.Height;
					}

					// Restore previous offset
					newBounds.Offset(containerOffset.X, containerOffset.Y);

					// Make sure we really did make it bigger.  This can happen when we are forced to accomodate
					// our new location.
					//
					if (isModifyingRight)
					{
						newBounds.Width = newBounds.Right - oldBounds.Left;
						newBounds.X = oldBounds.Left;
					}
					else if (isModifyingLeft)
					{
						// Width exactly at the minimum while the dragged left edge is still inside
						// the container means the minimum was hit, so X is pinned at old right
						// minus the minimum, never below 0; otherwise the width is recomputed from
						// the old right edge, which keeps that edge fixed.
						if (newBounds.Width == minWidthInDisplayUnits && (oldBounds.Left + mouseDelta.Width) > containerOffset.X)
						{
							// Hit limit of minimum size
							newBounds.X = Math.Max(0, oldBounds.Right - minWidthInDisplayUnits);
						}
						else
						{
							newBounds.Width = oldBounds.Right - newBounds.Left;
						}
					}

					// Make sure we really did make it bigger.  This can happen when we are forced to accomodate
					// our new location.
					//
					if (isModifyingBottom)
					{
						// Same re-anchoring as for the right edge, for the bottom edge against the
						// old top.
						newBounds.Height = newBounds.Bottom - oldBounds.Top;
						newBounds.Y = oldBounds.Top;
					}
					else if (isModifyingTop)
					{
						// Same minimum test as for the left edge, applied to the top edge and
						// height.
						if (newBounds.Height == minHeightInDisplayUnits && (oldBounds.Top + mouseDelta.Height) > containerOffset.Y)
						{
							// Hit limit of minimum size
							newBounds.Y = Math.Max(0, oldBounds.Bottom - minHeightInDisplayUnits);
						}
						else
						{
							newBounds.Height = oldBounds.Bottom - newBounds.Top;
						}
					}
				}

				// Keep the report component within its parent designer boundaries
				if (!Utils.ShouldAccommodateChildren(designer.Parent))
				{
					// When the parent does not grow to fit its children, width and height are cut
					// so the right and bottom stay inside the parent's drag bounds; left and top
					// are left as they are.
					var dragBounds = Utils.GetDragBounds(designer.Parent);
					newBounds.Width = Math.Min(newBounds.Width, dragBounds.Right - newBounds.Left);
					newBounds.Height = Math.Min(newBounds.Height, dragBounds.Bottom - newBounds.Top);
				}

				return newBounds;
			}

			/// <summary>
			/// Gets the old bounds of the specified designer.
			/// </summary>
			internal static Rectangle GetOldBounds(ReportComponentDesigner designer, out Point containerOffset)
			{
				// Builds the current display rectangle from the designer's design-unit values. A
				// composite parent supplies the position and the container offset; otherwise the
				// offset stays empty and the location is converted directly.
				containerOffset = Point.Empty;

				// Compute the new bounds.
				Point location;
				if (designer.Parent is IReportItemCompositeDesigner designers)
				{
					location = designers.GetComponentPosition(designer.Component as GrapeCity.QuaveRen.PageReportModel.ReportItem, out containerOffset);
				}
				else
				{
					location = designer.ConversionService.ToDisplayPoint(designer.ComponentLeft, designer.ComponentTop);
				}
				return new Rectangle(location, designer.ConversionService.ToDisplaySize(designer.ComponentWidth, designer.ComponentHeight));
			}

			/// <summary>
			/// Gets the X size change at the specified <paramref name="point"/>.
			/// </summary>
			internal int GetHorizontalSizeChange(Point point)
			{
				// Mouse travel on X since capture, or 0 when the capture cannot size horizontally;
				// capture at X=50 and a point at X=65 give 15.
				if ((Capabilities & SizeMoveCapabilities.CanSizeHorizontally) != SizeMoveCapabilities.CanSizeHorizontally)
				{
					return 0;
				}
				return point.X - Point.X;
			}

			/// <summary>
			/// Gets the Y size change at the specified <paramref name="point"/>.
			/// </summary>
			internal int GetVerticalSizeChange(Point point)
			{
				// Same as the horizontal case, for Y.
				if ((Capabilities & SizeMoveCapabilities.CanSizeVertically) != SizeMoveCapabilities.CanSizeVertically)
				{
					return 0;
				}
				return point.Y - Point.Y;
			}

			/// <summary>
			/// No-op for move and idle tracking, which never build a parent snapshot.
			/// </summary>
			internal void UpdateParentContainerSize()
			{
				if (parentSizeInfo != null)
				{
					parentSizeInfo.ForceParentUpdate();
				}
			}

			/// <summary>
			/// True only for a size capture whose mouse has moved since the last recorded location.
			/// </summary>
			internal bool TrackSizeChanged(Point mouseLocation)
			{
				return TrackSize && LastLocation != mouseLocation;
			}
		}
		#endregion

		#region DragDropInfo struct

		/// <summary>
		/// The class that holds information about the drag and drop operation.
		/// </summary>
		protected struct DragDropInfo
		{
			/// <summary>
			/// Per-event snapshot of a drag. Being a struct, every assignment copies it; the
			/// default value has Dragging false and is used as the no-drag state.
			/// </summary>
			private Point location;
			private readonly bool dragging;
			private DragDropEffects effects;
			private readonly bool _altState;
			private readonly GlyphCollection glyphs;
			private readonly DataObjectNavigator dataObjectNavigator;
			private readonly BehaviorService behaviorService;
			private readonly CoreNotificationService notificationService;
			private readonly Glyph containerGlyph;
			private readonly DefaultControlBehavior behavior;
			/// <summary>
			/// Initializes a new DragDropInfo object.
			/// </summary>
			/// <param name="ownerBehavior"></param>
			/// <param name="ownerContainerGlyph"></param>
			/// <param name="e"></param>
			public DragDropInfo(DefaultControlBehavior ownerBehavior,
				Glyph ownerContainerGlyph, DragEventArgs e, bool skipValidationDragPosition=false)
			{
				// Unlike the other arguments, the event is required; owner behavior and glyph may
				// be null.
				if (e == null)
					throw new ArgumentNullException("e");

				dataObjectNavigator = null;
				glyphs = null;

				// The drop location starts at the event's coordinates and may be shifted by
				// ValidateDragPosition below.
				location = new Point(e.X, e.Y);

				behavior = ownerBehavior;

				// The container used for acceptance and position checks comes from
				// Utils.GetDragTargetGlyph and may differ from the owner glyph.
				this.containerGlyph = Utils.GetDragTargetGlyph(ownerContainerGlyph, e);

				this.dragging = true;
				this.effects = e.Effect;
				// 32 is the key state of the ALT key
				_altState = (e.KeyState & 32) == 32;

				// Services come from the owner glyph's site, not from the chosen container.
				var site = ownerContainerGlyph?.Component?.Site;

				this.behaviorService = site?.GetService(typeof(BehaviorService)) as BehaviorService;

				this.notificationService = site?.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
				var dataObjectService = site?.GetService(typeof(IDataObjectService)) as IDataObjectService;
				// The early returns skip both validations, so Effects keeps the incoming event
				// effect and Glyphs stays null.
				if (dataObjectService == null) return;

				dataObjectNavigator = dataObjectService.GetDataObjectNavigator(e.Data);
				if (dataObjectNavigator == null) return;
				// Only a BLOB carrying a GlyphCollection is a drag of existing surface glyphs; any
				// other data leaves Glyphs null, which the handlers treat as a drop from outside
				// the surface.
				if (dataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.BLOB && dataObjectNavigator.ObjectType == typeof(GlyphCollection))
				{
					glyphs = dataObjectNavigator.GetObject() as GlyphCollection;
				}

				// Position correction needs TrackingInfo from the owning behavior; callers may
				// skip it.
				if (!skipValidationDragPosition)
					ValidateDragPosition();
				// Overwrites the effect copied from the event with one decided from the data, keys
				// and container.
				ValidateDragEffects(e.AllowedEffect, e.KeyState);
			}

			#region Properties

			/// <summary>
			/// Gets the location of the start of the drag and drop operation.
			/// </summary>
			/// <value></value>
			public Point Location
			{
				get
				{
					return location;
				}
			}

			/// <summary>
			/// Returns the location in the client area.
			/// </summary>
			/// <returns></returns>
			public Point PointInClient()
			{
				// Converts to container-relative coordinates: a location of (300,200) over a
				// container at (100,50) gives (200,150).
				var point = location;
				if (containerGlyph != null)
				{
					point.Offset(-containerGlyph.Bounds.Left, -containerGlyph.Bounds.Top);
				}
				return point;
			}

			/// <summary>
			/// Gets a value indicting whether the drag and drop operation is still in progress or not.
			/// </summary>
			/// <value></value>
			public bool Dragging
			{
				get
				{
					return dragging;
				}
			}

			/// <summary>
			/// Gets the DragAction Effects.
			/// </summary>
			/// <value></value>
			public DragDropEffects Effects
			{
				get
				{
					return effects;
				}

			}

			/// <summary>
			/// Gets a value indicating whether the Alt key is pressed or not.
			/// </summary>
			/// <value></value>
			public bool AltState
			{
				get
				{
					return _altState;
				}
			}

			/// <summary>
			/// Gets the glyphs that have created in this operation.
			/// </summary>
			/// <value></value>
			public GlyphCollection Glyphs
			{
				get
				{
					return glyphs;
				}
			}

			/// <summary>
			/// Gets the dataobject.
			/// </summary>
			/// <value></value>
			internal DataObjectNavigator DataObjectNavigator
			{
				get
				{
					return dataObjectNavigator;
				}
			}

			/// <summary>
			/// Gets the fields object.
			/// </summary>
			/// <value></value>
			public IDataFieldValueResolver DataFieldValueResolver
			{
				get
				{
					return dataObjectNavigator;
				}
			}

			/// <summary>
			/// Gets the dataobject.
			/// </summary>
			/// <value></value>
			public BehaviorService BehaviorService
			{
				get
				{
					return behaviorService;
				}
			}

			/// <summary>
			/// Gets the notificationService.
			/// </summary>
			/// <value></value>
			public CoreNotificationService NotificationService
			{
				get
				{
					return notificationService;
				}
			}

			/// <summary>
			/// Gets the container glyph.
			/// </summary>
			/// <value></value>
			public Glyph ContainerGlyph
			{
				get
				{
					return containerGlyph;
				}
			}

			#endregion

			/// <summary>
			/// Returns a value indicaing whether the container can accept the operation.
			/// </summary>
			/// <param name="checkLocation"></param>
			/// <returns></returns>
			public bool CanContainerAccept(bool checkLocation)
			{
				// Returns false without calling Utils when no container was resolved.
				return containerGlyph != null && Utils.CanContainerAccept(containerGlyph, dataObjectNavigator, Location, checkLocation);
			}

			/// <summary>
			/// Gets the value indicting whether the operation is within the same container or not.
			/// </summary>
			/// <value></value>
			public bool IsInSameContainer
			{
				get
				{
					// Only the first dragged glyph is checked against the container.
					if (Glyphs == null) return false;
					if (Glyphs.Count == 0 || containerGlyph == null) return false;

					return (containerGlyph.ComponentDesigner is IReportItemCompositeDesigner designers) &&
						designers.Contains(Glyphs[0].ComponentDesigner as ReportItemDesigner);
				}
			}

			/// <summary>
			/// Returns a true if the operation is a move; otherwise, it is a copy.
			/// </summary>
			public bool MoveOrCopy
			{
				get
				{
					// True when the Move bit is set, regardless of other bits.
					return (effects & DragDropEffects.Move) == DragDropEffects.Move;
				}
			}

			/// <summary>
			/// Shifts the drop location so the dragged glyphs, moved by the mouse travel since the
			/// drag started, stay inside the container's left and top, and also its right and
			/// bottom when the container does not grow to fit children. It needs a move tracking
			/// state from OnDragEnter and at least one glyph.
			/// </summary>
			private void ValidateDragPosition()
			{
				if (containerGlyph == null || behavior==null)
				{
					return;
				}

				if (!behavior.TrackingInfo.TrackMove)
				{
					return;
				}

				if (Glyphs == null || Glyphs.Count == 0)
				{
					return;
				}

				// x and y start at 0 and only decrease, width and height start at 0 and only
				// increase, so after the loop they hold the worst overhang on each side.
				int x = 0;
				int y = 0;

				int width = 0;
				int height = 0;

				var shouldAccommodateChldren = Utils.ShouldAccommodateChildren(containerGlyph.ComponentDesigner as ReportComponentDesigner);
				// Calculate how much to shift all the Glyphs
				foreach (Glyph g in Glyphs)
				{
					if (g != null)
					{
						var newBox = g.Bounds;
						// A glyph at left 120, with the mouse moved from 500 to 430, lands at 50;
						// with the container at 80 that is an overhang of -30.
						newBox.Offset(location.X - behavior.TrackingInfo.Point.X, location.Y - behavior.TrackingInfo.Point.Y);
						x = Math.Min(x, newBox.Left - containerGlyph.Bounds.Left);
						y = Math.Min(y, newBox.Top - containerGlyph.Bounds.Top);

						if (!shouldAccommodateChldren)
						{
							width = Math.Max(width, newBox.Right - containerGlyph.Bounds.Right);
							height = Math.Max(height, newBox.Bottom - containerGlyph.Bounds.Bottom);
						}
					}
				}

				// Make sure we are not going off the left or top edge.
				//
				if (x < 0 || y < 0)
				{
					// Pushes the location right or down by the overhang; a -30 overhang shifts it
					// by 30.
					location.Offset(Math.Max(0, -x), Math.Max(0, -y));
				}

				if (width > 0 || height > 0)
				{
					// Pulls the location back by the right or bottom overhang; as it runs last, it
					// wins when the selection overhangs both sides.
					location.Offset(Math.Min(0, -width), Math.Min(0, -height));
				}
			}

			/// <summary>
			/// Order of decisions: data, toolbox items and library items are always copied; no
			/// dragged glyphs means None; a container that is not composite or refuses the drop
			/// means None; CTRL with Copy allowed means Copy; Move allowed means Move; otherwise
			/// None.
			/// </summary>
			private void ValidateDragEffects(DragDropEffects allowedEffect, int keyState)
			{
				if (DataObjectNavigator != null && (
					DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData ||
					DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem ||
					DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem))
				{
					effects = DragDropEffects.Copy;
					return;
				}

				if (Glyphs == null || Glyphs.Count == 0)
				{
					effects = DragDropEffects.None;
					return;
				}
				if (containerGlyph == null || !(containerGlyph.ComponentDesigner is IReportItemCompositeDesigner) || !(CanContainerAccept(true)))
				{
					effects = DragDropEffects.None;
					return;
				}

				// 8 is the key state of the CTRL key
				if ((keyState & 8) == 8 && (allowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
				{
					effects = DragDropEffects.Copy;
					return;
				}
				if ((allowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
				{
					effects = DragDropEffects.Move;
					return;
				}
				else
				{
					effects = DragDropEffects.None;
				}
			}

			/// <summary>
			/// An outside-the-surface drop: data is present, no glyphs were dragged and the
			/// container accepts the data wherever it lands.
			/// </summary>
			public bool IsNonSurfaceDragDrop => DataObjectNavigator != null && NotificationService != null &&
												Glyphs == null && CanContainerAccept(false);
		}
		#endregion


		#region Private fields

		/// <summary>
		/// Null until first read; TrackingInfo creates an idle instance on demand.
		/// </summary>
		private MouseTrackingInfo _trackInfo;
		/// <summary>
		/// Default value means no drag is in progress.
		/// </summary>
		private DragDropInfo dragDropInfo;

		private SnapLineSurface _snapLineSurface;
		/// <summary>
		/// Which handle or area the mouse went down on; reused by AddDimensionHelper while
		/// resizing.
		/// </summary>
		private HitTestPoints _hitTestPoints;

		#endregion

		/// <summary>
		/// Gets a value indicating whether processing of draw dragged glyphs.
		/// </summary>
		protected bool ProcessingMove { get; set; }
		#region Public Properties

		/// <summary>
		/// Gets the Cursor for this behavior.
		/// </summary>
		/// <value></value>
		public override Cursor Cursor
		{
			get
			{
				return Cursors.Default;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Called when the <see cref="Glyph"/> has received a mouse down.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="button"></param>
		/// <param name="mouseLoc"></param>
		/// <returns></returns>
		public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			// When the base behavior handled the click, nothing else runs.
			if (base.OnMouseDown(glyph, button, mouseLoc))
			{
				return true;
			}

			if (glyph == null || glyph.ComponentDesigner == null)
			{
				Trace.TraceError("DefaultControlBehavior.OnMouseDown: Invalid glyph for this behavior");
				return false;
			}

			if (!Utils.ContainsFocus(glyph.ComponentDesigner))
			{
				// Focus moves to this designer unless focus is already inside it.
				glyph.ComponentDesigner.Focus();
			}

			EnsureDimensionLinesController(glyph);
			_hitTestPoints = glyph.GetHitTestPoints(mouseLoc);

			// Only a left click on a hit area shows dimension helpers at mouse down.
			if (button == MouseButtons.Left && _hitTestPoints != HitTestPoints.HitNull)
			{
				if (glyph.Component is ReportItem reportItem && glyph.ComponentDesigner is ReportComponentDesigner designer)
				{
					DimensionLinesController.AddDimensionHelper(reportItem, Utils.GetOuterClientRectangle(designer),
						Point.Empty, _hitTestPoints, true);
				}
			}

			// The event is reported handled even for other buttons or a miss.
			return true;
		}

		/// <summary>
		/// Ensure DimensionLinesController
		/// </summary>
		/// <param name="glyph"></param>
		protected void EnsureDimensionLinesController(Glyph glyph)
		{
			// Created once per behavior from the first glyph's site; later glyphs reuse that
			// controller.
			if (DimensionLinesController == null)
			{
				DimensionLinesController = new DimensionLinesController(glyph.Component.Site);
			}
		}

		/// <summary>
		/// Called when the <see cref="Glyph"/> receives a mouse up.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="button"></param>
		/// <returns></returns>
		public override bool OnMouseUp(Glyph glyph, MouseButtons button)
		{
			// At the end of a resize the surface constraints are released and shadows cleared; a
			// left button commits the live bounds in a transaction, any other button discards them
			// by reloading the designer from the component.
			if (TrackingInfo.TrackSize) // resize
			{
				// release surface constraints
				if (SurfaceConstraints != null)
				{
					SurfaceConstraints.EndMove();
					SurfaceConstraints = null;
				}
				ClearDraggedGlyphs(glyph);
				if (button == MouseButtons.Left)
				{
					ResizeComponent(glyph);
				}
				else
				{
					RevertComponentDesigner(glyph);
				}
			}
			// Tracking returns to idle after every mouse up, including clicks that did not resize.
			_trackInfo = new MouseTrackingInfo();

			return base.OnMouseUp(glyph, button);
		}

		/// <summary>
		/// Called when the <see cref="Glyph"/> receives a key down.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnKeyDown(Glyph glyph, KeyEventArgs e)
		{
			// button is the context menu key
			if (e.KeyCode == Keys.Apps)
			{
				// Only item designers show the context menu; others ignore the key.
				ReportItemDesigner glyphDesigner = glyph.ComponentDesigner as ReportItemDesigner;
				if (glyphDesigner == null)
					return;

				// The menu opens at the glyph's top-left corner, mapped from the adorner window to
				// screen coordinates.
				glyphDesigner.BehaviorService.CoreUIService.ShowContextMenu(glyph.Component, glyph.UIContext,
					glyphDesigner.BehaviorService.AdornerWindowControl.PointToScreen(glyph.Bounds.Location));
				e.Handled = true;
			}
			else
			{
				base.OnKeyDown(glyph, e);
			}
		}

		internal override void OnMouseSizeCapture(Glyph g, MouseSizeCaptureEventArgs captureEvent)
		{
			// Starts a resize; the parent container sizes are snapshotted here, before any change.
			_trackInfo = new MouseTrackingInfo(g, captureEvent);
		}

		/// <summary>
		/// Called when the <see cref="Glyph"/> receives a mouse move.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="button"></param>
		/// <param name="mouseLoc"></param>
		/// <returns></returns>
		public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			// During a resize, moves that repeat the last location are ignored. The mouse location
			// only drives this test; the applied delta comes from the constraints service inside
			// ResizeComponentDesigner.
			if (TrackingInfo.TrackSize && TrackingInfo.LastLocation != mouseLoc) // resize
			{
				// Non-forced clear: ruler shadows clear only when this component is the primary
				// selection.
				ClearShadows(glyph.Component, false);
				bool result = ResizeComponentDesigner(glyph, mouseLoc);
				// Recorded after the resize so the next event compares against this one.
				TrackingInfo.LastLocation = mouseLoc;
				glyph.DrawShadow(glyph.Bounds);
				return result;
			}

			return base.OnMouseMove(glyph, button, mouseLoc);
		}

		/// <summary>
		/// Called when the system has stopped the <see cref="Glyph"/> from receiving mouse moves and events.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="e"></param>
		public override void OnLoseCapture(Glyph g, EventArgs e)
		{
			// Losing capture mid-resize discards the live preview instead of committing it.
			if (TrackingInfo.TrackSize)
			{
				RevertComponentDesigner(g);
			}

			_trackInfo = new MouseTrackingInfo();

			base.OnLoseCapture(g, e);
		}

		/// <summary>
		/// Called when the a drag and drop event enters the <see cref="Glyph"/> bounds.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="e"></param>
		public override void OnDragEnter(Glyph g, DragEventArgs e)
		{
			// The drag gets a move-only tracking state starting at the event point;
			// ValidateDragPosition and MoveSelectedComponents measure travel from here.
			_trackInfo = new MouseTrackingInfo(new Point(e.X, e.Y));
			// Built only to detect a drop from outside the surface, then discarded.
			DragDropInfo info = new DragDropInfo(this, g, e);

			if (info.IsNonSurfaceDragDrop)
			{
				// Clear the current logical selection.
				// We don't really want to remove it from the Design Surface.
				//
				info.NotificationService.SetLogicalSelection(null);
			}
			// The stored drag info is reset, so Dragging stays false until the first OnDragOver
			// stores a snapshot.
			dragDropInfo = new DragDropInfo();

			base.OnDragEnter(g, e);
		}

		/// <summary>
		/// Called when a drag and drop event moves over the <see cref="Glyph"/> bounds.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnDragOver(Glyph glyph, DragEventArgs e)
		{
			if (e == null)
				return;

			// Without a move tracking state from OnDragEnter the drop is refused.
			if (!TrackingInfo.TrackMove || glyph == null || e.Data == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			DragDropInfo info = new DragDropInfo(this, glyph, e);
			// External data is rejected when the container refuses it at this location; glyph
			// drags pass here and rely on the effect chosen in the snapshot.
			if (info.Glyphs == null && !info.CanContainerAccept(true))
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			// Stored so OnGiveFeedback, DrawDraggedGlyphs and OnDragDrop see the latest state.
			dragDropInfo = info;

			e.Effect = dragDropInfo.Effects;

			DrawDraggedGlyphs(glyph, new Point(e.X, e.Y));
		}

		/// <summary>
		/// Called when the a drag and drop event leaves the <see cref="Glyph"/> bounds.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnDragLeave(Glyph glyph, EventArgs e)
		{
			if (!TrackingInfo.TrackMove)
			{
				base.OnDragLeave(glyph, e);
				return;
			}

			ClearDraggedGlyphs(glyph);
			_trackInfo = new MouseTrackingInfo();
			dragDropInfo = new DragDropInfo();
			base.OnDragLeave(glyph, e);
		}

		/// <summary>
		/// Called when the a drag and drop event is completed over the <see cref="Glyph"/> bounds.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnDragDrop(Glyph glyph, DragEventArgs e)
		{
			// Requires a snapshot stored by OnDragOver and an allowed Copy or Move; otherwise only
			// the base runs and the stored state is not reset here.
			if (!dragDropInfo.Dragging || !TrackingInfo.TrackMove || glyph == null || e == null || e.Data == null ||
				(e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == 0)
			{
				base.OnDragDrop(glyph, e);
				return;
			}

			ClearDraggedGlyphs(glyph);

			// ProcessingMove blocks DrawDraggedGlyphs while components move; the finally clears it
			// even if the move throws.
			ProcessingMove = true;
			try
			{
				// Rebuilt from the drop event so the final location and key state decide the
				// result.
				dragDropInfo = new DragDropInfo(this, glyph, e);
				MoveSelectedComponents();
			}
			finally
			{
				ProcessingMove = false;
			}

			// Both tracking and drag state go back to idle after a completed drop.
			_trackInfo = new MouseTrackingInfo();
			dragDropInfo = new DragDropInfo();
			base.OnDragDrop(glyph, e);
		}

		/// <summary>
		/// Called when a drag and drop event gives feedback for the <see cref="Glyph"/>.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnGiveFeedback(Glyph glyph, GiveFeedbackEventArgs e)
		{
			if (glyph == null)
				return;

			var cursorArea = (Control)glyph.ComponentDesigner;
			if (glyph.ComponentDesigner is ReportItemDesigner designer)
			{
				// Item designers get the cursor on the adorner window instead of on the designer
				// control.
				cursorArea = designer.BehaviorService.AdornerWindowControl;
			}

			if (cursorArea == null)
				return;

			// Outside an active drag, or when the system cursors are requested, the default cursor
			// is shown.
			if (!dragDropInfo.Dragging || e == null || e.UseDefaultCursors)
			{
				cursorArea.Cursor = Cursors.Default;
				return;
			}

			// Same container: a move shows the default cursor and a copy the copy cursor.
			// Different container: a move shows the move cursor and a copy the copy cursor.
			if (dragDropInfo.IsInSameContainer)
			{
				cursorArea.Cursor = dragDropInfo.MoveOrCopy ? Cursors.Default : CopyEffectCursor;
			}
			else
			{
				cursorArea.Cursor = dragDropInfo.MoveOrCopy ? MoveEffectCursor : CopyEffectCursor;
			}
		}

		/// <summary>
		/// Called when a field has been selected to drop with a <see cref="Glyph"/>.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public override bool OnFieldSelected(Glyph glyph, IDataObject data)
		{
			// Binds the selected field to an item designer through Utils.AdjustDataBinding; any
			// other designer, a missing site or a missing data service falls back to the base.
			if (!(glyph.ComponentDesigner is ReportItemDesigner designer))
			{
				return base.OnFieldSelected(glyph, data);
			}

			if (glyph.Component?.Site == null)
			{
				return base.OnFieldSelected(glyph, data);
			}

			IDataObjectService dataObjectService = glyph.Component.Site.GetService(typeof(IDataObjectService)) as IDataObjectService;
			if (dataObjectService == null)
			{
				return base.OnFieldSelected(glyph, data);
			}

			DataObjectNavigator dataObjectNavigator = dataObjectService.GetDataObjectNavigator(data);

			return Utils.AdjustDataBinding(designer, dataObjectNavigator);
		}

        /// <summary>
        /// Gets a value for whether resizing / moving is available depending on the selected glyph.
        /// </summary>
        /// <param name="glyph"></param>
        /// <param name="micePosition"></param>
        /// <param name="cursor"></param>
        /// <returns></returns>
        internal override SizeMoveCapabilities GetSizeMoveCapabilities(Glyph glyph, Point micePosition, Cursor cursor)
		{
			// The base result stands unless a subclass's DisableSizeMoveCapabilities returns true,
			// which removes every capability.
			var rawCapabilities = base.GetSizeMoveCapabilities( glyph, micePosition, cursor);

		    if (glyph == null )
		        return rawCapabilities;

            if (glyph.ComponentDesigner is ReportComponentDesigner designer && DisableSizeMoveCapabilities(glyph, designer))
            {
                rawCapabilities = SizeMoveCapabilities.None;
            }

		    return rawCapabilities;
		}

        /// <summary>
        /// Disables using the glyph.
        /// </summary>
        /// <returns>True if disabling is applied to the glyph. Otherwise False.</returns>
        protected virtual bool DisableSizeMoveCapabilities( Glyph glyph, ReportComponentDesigner designer )
		{
			// Default hook never disables; subclasses override it per glyph.
			return false;
		}

		#endregion


		#region Protected methods


		/// <summary>
		/// The mouse tracking information for the mouse down event.
		/// </summary>
		/// <value></value>
		protected internal MouseTrackingInfo TrackingInfo
		{
			get
			{
				// Never returns null: an idle instance is created on first read.
				return this._trackInfo ?? (this._trackInfo = new MouseTrackingInfo());
			}
			set
			{
				this._trackInfo = value;
			}
		}

		/// <summary>
		/// Sets or gets the dragging and dropping info.
		/// </summary>
		/// <value></value>
		protected DragDropInfo DragDrop
		{
			get
			{
				return dragDropInfo;
			}
			set
			{
				this.dragDropInfo = value;
			}
		}

		#endregion

		#region Protected Functions

		/// <summary>
		/// Live resize preview: computes bounds from the snapped delta, applies them to the
		/// designer only, notifies the composite parent with undo turned off, and invalidates the
		/// affected area. The component itself is written later by ResizeComponent. Returns whether
		/// the bounds changed.
		/// </summary>
		protected virtual bool ResizeComponentDesigner(Glyph glyph, Point location)
		{
			if (!TrackingInfo.TrackSize || glyph == null || glyph.ComponentDesigner == null || glyph.Component?.Site == null)
				return false;

			ClearDecorationLayer(glyph.Component);

			if (!(glyph.ComponentDesigner is ReportComponentDesigner designer))
			{
				return false;
			}

			// Compute the new bounds.
			Rectangle oldBounds = glyph.ComponentDesigner.Bounds;
			// Half of each border width pads the old rectangle so the repaint covers borders drawn
			// outside the bounds; with integer division a 3-unit border adds 1.
			var borderWidth = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Left) / 2;
			var borderTop = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Top) / 2;
			var borderRight = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Right) / 2;
			var borderBottom = designer.BorderStyles.GetWidth(ReportComponentDesigner.Border.Bottom) / 2;

			oldBounds.X -= borderWidth;
			oldBounds.Width += borderWidth + borderRight;
			oldBounds.Y -= borderTop;
			oldBounds.Height += borderTop + borderBottom;

			// The union with the glyph bounds makes the repainted region cover both the designer
			// and its glyph.
			Rectangle boundsToInvalidate = Rectangle.Union(oldBounds, glyph.Bounds);

			var oldBoundsSize = boundsToInvalidate.Size;
			var conversionService = Utils.GetService<ConversionService>(glyph.Component.Site, "Unable to retrieve ConversionService");
			var constraintsService = Utils.GetService<IDesignSurfaceConstraintsService>(glyph.Component.Site, "Unable to retrieve SizeMoveLayer");
			// The delta comes from the constraints service, which reflects snapping, rather than
			// from the raw mouse position.
			Rectangle newBounds = TrackingInfo.GetNewBounds(glyph, conversionService.ToDisplaySize(constraintsService.ConstrainedDelta));

			var minSizeDisplayUnits = designer.MinimalSize;
			var minimalDisplaySize = conversionService.ToDisplaySize(minSizeDisplayUnits.Width, minSizeDisplayUnits.Height);
			// A second clamp against the designer's own minimal size, on top of those inside
			// GetNewBounds.
			if (newBounds.Width < minimalDisplaySize.Width)
			{
				newBounds.Width = minimalDisplaySize.Width;
			}
			if (newBounds.Height < minimalDisplaySize.Height)
			{
				newBounds.Height = minimalDisplaySize.Height;
			}

			if (oldBounds != newBounds)
			{
				if (glyph.Component is ReportItem item && item.Site != null)
				{
					if (!(item.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host))
					{
						return false;
					}

					// Prefers the designer of the item's parent from the host and falls back to
					// the designer's parent.
					var compositeDesigner = host.GetDesigner(item.Parent) as IReportItemCompositeDesigner ?? glyph.ComponentDesigner.Parent as IReportItemCompositeDesigner;
					if (compositeDesigner != null)
					{
						UndoService undoService = host.GetService(typeof(UndoService)) as UndoService;
						bool oldUndoState = false;
						// Undo is switched off so each preview step is not recorded; the previous
						// state, not simply true, is restored in the finally block.
						if (undoService != null)
						{
							oldUndoState = undoService.Enabled;
							undoService.Enabled = false;
						}

						try
						{
							// Display values are converted to grid-spaced design units, keeping
							// the units of the item's Left and Width.
							compositeDesigner.NotifyChildBoundsUpdate(item, designer.ConversionService.DisplayPointToDesignPointWithGridSpacing(newBounds.Location, item.Left.OriginalUnit), designer.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(newBounds.Size, item.Width.OriginalUnit));
						}
						finally
						{
							if (undoService != null)
							{
								undoService.Enabled = oldUndoState;
							}
						}
					}
				}
				// Old design location is taken before the bounds change so the fixed-size glyph
				// moves by the design-unit difference.
				var oldLeft = designer.ComponentLeft;
				var oldTop = designer.ComponentTop;
				designer.Bounds = newBounds;
				// These differences only decide whether the location moved.
				var diffHorizontal = newBounds.Left - oldBounds.Left - borderWidth;
				var diffVertical = newBounds.Top - oldBounds.Top - borderTop;

				var fixedDesigner = designer as IFixedSizeDesigner;
				var fixedGlyph = fixedDesigner?.FixedSizeGlyph;
				if (fixedGlyph != null)
				{
					if (diffVertical != 0 || diffHorizontal != 0)
					{
						var newLocation = fixedDesigner.CurrentLocation;
						fixedGlyph.MainGlyphResizing(newLocation.Left - oldLeft, newLocation.Top - oldTop);
					}
				}
				// For a body glyph the union of old and new areas is mapped to adorner coordinates
				// and inflated by twice the selection frame plus the fixed-size frame so handles
				// repaint too.
				if (glyph is ControlBodyGlyph bodyGlyph)
				{
					var service = Utils.GetService<BehaviorService>(glyph.Component.Site, "Unable to get behaviour service");
					var oldMaxPoint = oldBounds.Location + oldBoundsSize;
					var bodySize = glyph.Bounds.Size;
					var newMaxPoint = newBounds.Location + bodySize;
					var left = Math.Min(oldBounds.Left, newBounds.Left);
					var top = Math.Min(oldBounds.Top, newBounds.Top);
					var right = Math.Max(oldMaxPoint.X, newMaxPoint.X);
					var bottom = Math.Max(oldMaxPoint.Y, newMaxPoint.Y);
					var borderBox = Rectangle.FromLTRB(left, top, right, bottom);
					borderBox.Location = service.MapAdornerWindowPoint(glyph.ComponentDesigner.Parent.Handle, borderBox.Location);
					borderBox.Inflate(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);
					borderBox.Size += FixedSizeGlyph.FixedSizeFrameSize;
					service.Invalidate(borderBox);
				}
			}

			// Dimension helpers refresh on every call, even when the bounds did not change.
			AddDimensionHelper(glyph);

			return oldBounds != newBounds;

		}

		/// <summary>
		/// Gets the amount that should be adjusted when the user is dragging the objects but has
		/// snap lines enabled, or when the user is dragging with snap lines enabled.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="delta"></param>
		/// <returns></returns>
		protected Size GetSnapToLinesAdjustment(Glyph glyph, Size delta)
		{

			return Size.Empty;
		}

		protected virtual PointF GetMovedCorner(RectangleF bounds)
		{
			return bounds.Location;
		}

		/// <summary>
		/// Returns a true if it is possible to resize with a negative value.
		/// </summary>
		protected virtual bool AllowNegativeResize
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region internal Methods

		/// <summary>
		/// Gets the hit test points for resizing.
		/// </summary>
		/// <param name="capabilities"></param>
		/// <returns></returns>
		internal static HitTestPoints GetHitTestPointsForResize(SizeMoveCapabilities capabilities)
		{
			// Maps capabilities to the resize handle: sizing plus moving on an axis means the left
			// or top edge, sizing alone the right or bottom. Sizing both ways while moving only
			// horizontally gives HitLeft|HitBottom.
			var hitTests = HitTestPoints.HitNull;

			if ((capabilities & SizeMoveCapabilities.CanSizeHorizontally) == SizeMoveCapabilities.CanSizeHorizontally)
			{
				hitTests |= ((capabilities & SizeMoveCapabilities.CanMoveHorizontally) == SizeMoveCapabilities.CanMoveHorizontally) ? HitTestPoints.HitLeft : HitTestPoints.HitRight;
			}

			if ((capabilities & SizeMoveCapabilities.CanSizeVertically) == SizeMoveCapabilities.CanSizeVertically)
			{
				hitTests |= ((capabilities & SizeMoveCapabilities.CanMoveVertically) == SizeMoveCapabilities.CanMoveVertically) ? HitTestPoints.HitTop : HitTestPoints.HitBottom;
			}

			return hitTests;
		}
		#endregion

		#region Protected Static Methods

		/// <summary>
		/// Reverts the changes in all components inside this glyph container
		/// </summary>
		/// <param name="glyph"></param>
		protected static void RevertComponentDesigner(Glyph glyph)
		{
			// Discards a live preview by reloading the designer, and its direct child designers,
			// from their components, then resets a fixed-size glyph; disposed designers are
			// skipped.
			if (glyph == null || !(glyph.ComponentDesigner is ReportComponentDesigner designer) || designer.IsDisposed)
			{
				return;
			}

			designer.SynchronizeWithComponent();

			if (designer is IReportItemContainerDesigner containerDesigner && containerDesigner.Designers != null)
			{
				// Only direct child designers are reloaded.
				foreach (ReportComponentDesigner childDesigner in containerDesigner.Designers)
				{
					childDesigner.SynchronizeWithComponent();
				}
			}

			if (designer is IFixedSizeDesigner fixedSizeDesigner && fixedSizeDesigner.FixedSizeGlyph != null)
			{
				fixedSizeDesigner.FixedSizeGlyph.MainGlyphReset();
			}
		}

		protected virtual void UpdateParentDesigners()
		{
			// The null check always passes because the getter creates an idle instance.
			if (TrackingInfo != null)
				TrackingInfo.UpdateParentContainerSize();
		}

		/// <summary>
		/// Sets the new size of the selection.
		/// </summary>
		/// <param name="glyph"></param>
		protected virtual void ResizeComponent(Glyph glyph)
		{
			// Commits a resize inside one designer transaction, in this order: pre-notify a
			// fixed-size glyph, flush parent container sizes, resync children with location checks
			// suppressed, resync the designer itself, then update the fixed-size glyph with the
			// final movement.
			if (glyph == null || !(glyph.ComponentDesigner is ReportComponentDesigner designer))
				return;

			if (glyph.Component == null || glyph.Component.Site == null)
			{
				return;
			}

			// Committed location read before synchronization, so both fixed-size calls measure
			// movement against it.
			Length left = designer.ComponentLeft;
			Length top = designer.ComponentTop;

			designer.StartTransaction();

			try
			{
				// start move resize event has to be trigger before resize
				var fixedSizeDesigner = designer as IFixedSizeDesigner;
				var fixedSizeGlyph = fixedSizeDesigner?.FixedSizeGlyph;
				if (fixedSizeGlyph != null)
				{
					var deltaVector = fixedSizeDesigner.CurrentLocation;
					// Difference between the designer's preview location and the committed
					// component location.
					fixedSizeGlyph.MainGlyphUpdateBeforeResize(deltaVector.Left - left, deltaVector.Top - top);
				}

				UpdateParentDesigners();

				// Update the current size to the designers in order to allow dimension lines helpers accurate display.
				if (designer is IReportItemContainerDesigner containerDesigner && containerDesigner.Designers != null)
				{
					foreach (ReportItemDesigner childDesigner in containerDesigner.Designers)
					{
						// Location checks are suppressed only around each child's own
						// synchronization.
						childDesigner.SuppressComponentLocationValidation = true;
						childDesigner.SynchronizeWithDesigner(false);
						childDesigner.SuppressComponentLocationValidation = false;
					}
				}

				if (designer is ReportItemDesigner)
				{
					var designSurfaceContstraintsService = Utils.GetService<IDesignSurfaceConstraintsService>(glyph.Component.Site,
						"Unable to retrieve IDesignSurfaceConstraintsService");
					((ReportItemDesigner)designer).SynchronizeWithDesigner(!designSurfaceContstraintsService.IsSnappingToLine);
				}
				else
				{
					designer.SynchronizeWithDesigner();
				}

				if (fixedSizeGlyph != null)
				{
					fixedSizeGlyph.MainGlyphUpdate(designer.ComponentLeft - left, designer.ComponentTop - top);
				}
			}
			finally
			{
				designer.EndTransaction();
			}
		}
		/// <summary>
		/// Moves all selected components to current position
		/// </summary>
		protected void MoveSelectedComponents()
		{
			// Does nothing without an active drag, a non-None effect and a behavior service.
			// External data follows the category branch; dragged glyphs are moved, copied or
			// transferred.
			if (!dragDropInfo.Dragging || dragDropInfo.Effects == 0 || dragDropInfo.BehaviorService == null)
				return;

			var containerDesigner = dragDropInfo.ContainerGlyph.ComponentDesigner as IReportItemCompositeDesigner;
			var reportComponentDesigner = dragDropInfo.ContainerGlyph.ComponentDesigner as ReportComponentDesigner;

			if (dragDropInfo.DataObjectNavigator != null && dragDropInfo.Glyphs == null && dragDropInfo.ContainerGlyph != null && dragDropInfo.ContainerGlyph.ComponentDesigner != null)
			{
				if (dragDropInfo.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData &&
					dragDropInfo.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportItem &&
					dragDropInfo.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportsLibraryReportItem)
				{
					return;
				}

				// Library item: deserialized into the host, each item passed to
				// ReportsLibraryHelper.RenameRecursively with the page report and container, then
				// added at the snapped delta without grid spacing.
				if (dragDropInfo.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
				{
					if (containerDesigner == null || reportComponentDesigner == null)
					{
						Trace.TraceError("Invalid drop target");
						return;
					}
					PageReportItem pageReportItemDescriptor = dragDropInfo.DataObjectNavigator.SerializedData as PageReportItem;
					if (pageReportItemDescriptor == null)
					{
						return;
					}

					SerializedReportItem serializedReportItem = pageReportItemDescriptor.Data;
					// Set only after every step succeeds, so an exception or the early return ends
					// the transaction with false.
					bool committed = false;
					reportComponentDesigner.StartTransaction();
					try
					{
						var site = dragDropInfo.ContainerGlyph.Component.Site;
						var host = site.GetService<IDesignerHost>();
						PageReport pageReport = host != null ? (PageReport)host.RootComponent : null;
						if (pageReport == null)
							return;

						var container = host.Container;
						var reportItem = serializedReportItem.Deserialize(host, ri => ReportsLibraryHelper.RenameRecursively(ri, pageReport, container));
						var conversionService = Utils.GetService<ConversionService>(site, "ConversionService");
						var constraintsService = Utils.GetService<IDesignSurfaceConstraintsService>(site, "IDesignSurfaceConstraintsService");
						var delta = conversionService.ToDisplaySize(constraintsService.ConstrainedDelta);
						var offset = new Point(delta.Width, delta.Height);
						var location = conversionService.ToDesignPoint(offset, conversionService.DefaultLengthUnit);

						containerDesigner.Add(reportItem, location);
						pageReport.AddDependencies(pageReportItemDescriptor, reportItem);
						// A remote library item dropped into a report that is not a server report
						// sets the report's server URI.
						if (pageReportItemDescriptor.IsRemote && !pageReport.Report.IsServerReport())
						{
							pageReport.Report.SetReportServerUriWithNotify(pageReportItemDescriptor.ServerUri);
						}

						committed = true;
					}
					finally
					{
						reportComponentDesigner.EndTransaction(committed);
					}
				}

				// Toolbox item: a new item of the dragged type is added at the snapped delta, with
				// grid spacing only when not snapping to a line.
				if (dragDropInfo.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
				{
					if (containerDesigner == null || reportComponentDesigner == null)
					{
						Trace.TraceError("Invalid drop target");
						return;
					}

					var site = dragDropInfo.ContainerGlyph.Component.Site;
					var conversionService = Utils.GetService<ConversionService>(site, "ConversionService");
					var constraintsService = Utils.GetService<IDesignSurfaceConstraintsService>(site, "IDesignSurfaceConstraintsService");
					var delta = conversionService.ToDisplaySize(constraintsService.ConstrainedDelta);
					var offset = new Point(delta.Width, delta.Height);
					DesignPoint newLocation;

					// it is not necessary snap to virtual grid because we use cursor position 
					if (!constraintsService.IsSnappingToLine)
					{
						newLocation = conversionService.DisplayPointToDesignPointWithGridSpacing(offset, conversionService.DefaultLengthUnit);
					}
					else
					{
						newLocation = conversionService.ToDesignPoint(offset, conversionService.DefaultLengthUnit);
					}

					containerDesigner.Add(dragDropInfo.DataObjectNavigator.ObjectType, newLocation, default(DesignSize));
				}

				// Data dropped on a composite container creates an Image for embedded images or
				// image-suitable data, otherwise a TextBox, at the grid point under the cursor,
				// then binds it; dropped elsewhere it binds the target item itself. Custom report
				// item containers ignore it.
				if (dragDropInfo.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
				{
					if (containerDesigner != null && containerDesigner.Component is CustomReportItem)
					{
						return;
					}

					ReportItemDesigner itemDesigner = null;
					if (containerDesigner != null && reportComponentDesigner != null)
					{
						var componentType = (DragDrop.DataObjectNavigator.GetObject() is EmbeddedImageCollection || Utils.IsDataSuitableForImage(DragDrop.DataObjectNavigator))
							? typeof(GrapeCity.QuaveRen.PageReportModel.Image)
							: typeof(GrapeCity.QuaveRen.PageReportModel.TextBox);
						var point = reportComponentDesigner.ConversionService.ToGridPoint(dragDropInfo.PointInClient());

						var newReportComponent = containerDesigner.Add(componentType, point, default(DesignSize));
						if (newReportComponent != null && newReportComponent.Site != null)
						{
							var host = newReportComponent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
							if (host != null)
							{
								itemDesigner = host.GetDesigner(newReportComponent) as ReportItemDesigner;
							}
						}
					}
					else
					{
						itemDesigner = dragDropInfo.ContainerGlyph.ComponentDesigner as ReportItemDesigner;
					}

					Utils.AdjustDataBinding(itemDesigner, dragDropInfo.DataObjectNavigator);
				}

				return;
			}

			// Glyph drag: needs at least one glyph whose component is sited.
			if (dragDropInfo.Glyphs == null || dragDropInfo.Glyphs.Count == 0)
				return;

			if (dragDropInfo.Glyphs[0].Component == null || dragDropInfo.Glyphs[0].Component.Site == null)
			{
				return;
			}
			var localSite = dragDropInfo.Glyphs[0].Component.Site;
			var designSurfaceConstraint = Utils.GetService<IDesignSurfaceConstraintsService>(localSite,
				"Unable to retrieve IDesignSurfaceConstraintsService");


			// Two candidate offsets: the snapped delta and the raw mouse travel since drag enter.
			// Per axis the one with the smaller magnitude wins: snapped (40,-12) and raw (35,-20)
			// give (35,-12).
			Size displaySize = Utils.GetService<ConversionService>(localSite, "Unable to retrieve ConversionService").ToDisplaySize(designSurfaceConstraint.ConstrainedDelta);
			Size size = new Size(dragDropInfo.Location.X - TrackingInfo.Point.X, dragDropInfo.Location.Y - TrackingInfo.Point.Y);

			// Compute the whole move size, then so we can delta the final destination
			//
			displaySize = new Size(Math.Abs(displaySize.Width) > Math.Abs(size.Width) ? size.Width : displaySize.Width,
				Math.Abs(displaySize.Height) > Math.Abs(size.Height) ? size.Height : displaySize.Height);

			// Move within the same container: each designer is offset, resynchronized and
			// repainted at old and new places inside one transaction, then the container validates
			// bounds once.
			if (dragDropInfo.IsInSameContainer && dragDropInfo.MoveOrCopy)
			{
				if (containerDesigner == null || reportComponentDesigner == null)
					return;

				reportComponentDesigner.StartTransaction();

				try
				{
					Point p = new Point(displaySize.Width, displaySize.Height);

					foreach (Glyph g in dragDropInfo.Glyphs)
					{
						// Null glyphs and designers that are not report component designers are
						// skipped.
						if (g == null)
							continue;

						if (!(g.ComponentDesigner is ReportComponentDesigner draggedDesigner))
							continue;
						Rectangle newBox = draggedDesigner.Bounds;
						Rectangle boundsToInvalidate = Utils.GetOuterClientRectangle(draggedDesigner);

						Rectangle oldGlyphBounds = g.Bounds;
						boundsToInvalidate = Rectangle.Union(boundsToInvalidate, oldGlyphBounds);
						// Inflated like the resize repaint so selection and fixed-size frames are
						// cleared too.
						boundsToInvalidate.Inflate(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);
						boundsToInvalidate.Size += FixedSizeGlyph.FixedSizeFrameSize;


                        if (dragDropInfo.BehaviorService != null)
						    dragDropInfo.BehaviorService.Invalidate(boundsToInvalidate);

						newBox.Offset(p);
						draggedDesigner.SetLocation(newBox.Location);

						if (draggedDesigner is ReportItemDesigner)
						{
							((ReportItemDesigner)draggedDesigner).SynchronizeWithDesigner(!designSurfaceConstraint.IsSnappingToLine);
						}
						else
						{
							draggedDesigner.SynchronizeWithDesigner();
						}

						Rectangle newBoundsToInvalidate = draggedDesigner.ControlGlyph.Bounds;
						newBoundsToInvalidate.Inflate(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);
						newBoundsToInvalidate.Size += FixedSizeGlyph.FixedSizeFrameSize;
                        if (dragDropInfo.BehaviorService != null)
					        dragDropInfo.BehaviorService.Invalidate(newBoundsToInvalidate);
					}

					// Runs once after all items are placed, not per item.
					containerDesigner.ValidateBounds();
				}
				finally
				{
					reportComponentDesigner.EndTransaction();
				}
			}
			else
			{
				// Copy, or move into another container: the items are handed to TransferItems as
				// one collection.
				if (dragDropInfo.ContainerGlyph == null)
					return;

				if (containerDesigner == null || reportComponentDesigner == null || !containerDesigner.CanAccept(dragDropInfo.DataObjectNavigator))
					return;

				var reportItemCollection = new ReportItemCollection();

				foreach (object o in dragDropInfo.Glyphs)
				{
					ReportItem reportItem = ((Glyph)o).Component as ReportItem;
					if (reportItem != null) reportItemCollection.Add(reportItem);
				}

				{
					var moveToPoint = Point.Empty;
					{
						// The target is the container's top-left minus the delta; a container at
						// (100,50) with delta (30,20) gives (70,30).
						Point origin = new Point(dragDropInfo.ContainerGlyph.Bounds.Left - displaySize.Width, dragDropInfo.ContainerGlyph.Bounds.Top - displaySize.Height);

						moveToPoint = new Point(origin.X, origin.Y);
					}

					reportComponentDesigner.StartTransaction();
					try
					{
						containerDesigner.TransferItems(reportItemCollection, moveToPoint, dragDropInfo.MoveOrCopy);
					}
					finally
					{
						reportComponentDesigner.EndTransaction();
					}
				}
			}
		}


		/// <summary>
		/// Forced clear, so ruler shadows go regardless of the selection.
		/// </summary>
		protected static void ClearDraggedGlyphs(Glyph glyphContainer)
		{
			ClearShadows(glyphContainer.Component, true);
		}

		/// <summary>
		/// Does nothing when the component has no site or no decoration layer service.
		/// </summary>
		internal static void ClearDecorationLayer(IComponent component)
		{
			var serviceProvider = component.Site;
			var decorationLayer = serviceProvider?.GetService(typeof(DecorationLayer)) as DecorationLayer;
			decorationLayer?.Clear();
		}

		/// <summary>
		/// A non-forced call clears ruler shadows only for the primary selection or when no
		/// selection tracking service exists.
		/// </summary>
		protected static void ClearShadows(IComponent component, bool force)
		{
			bool clearDecorationLayer;
			var serviceProvider = component.Site;

			if (force)
			{
				clearDecorationLayer = true;
			}
			else
			{
				var track = serviceProvider?.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
				clearDecorationLayer = track == null || component == track.PrimarySelection;
			}

			if (!clearDecorationLayer)
			{
				return;
			}

			var ruler = serviceProvider?.GetService(typeof(ReportDefinitionDesigner.Ruler)) as ReportDefinitionDesigner.Ruler;
			ruler?.ClearShadows();
		}

		/// <summary>
		/// Draws each dragged component.
		/// </summary>
		/// <param name="glyphContainer"></param>
		/// <param name="mouseLocation"></param>
		protected void DrawDraggedGlyphs(Glyph glyphContainer, Point mouseLocation)
		{
			// Resolves the target glyph and draws nothing during a move or outside an active drag.
			glyphContainer = Utils.GetDragTargetGlyph(glyphContainer);

			if (!dragDropInfo.Dragging || glyphContainer == null || ProcessingMove)
				return;

			EnsureDimensionLinesController(glyphContainer);
			var serviceProvider = glyphContainer.Component.Site;

			var undoService = Utils.GetService<DecorationLayer>(serviceProvider, "DecorationLayer");
			var conversionService = Utils.GetService<ConversionService>(serviceProvider, "Unable to retrieve ConversionService");
			var designSurfaceConstraintsService = Utils.GetService<IDesignSurfaceConstraintsService>(serviceProvider,
				"Unable to retrieve IDesignSurfaceConstraintsService");

			// Previous shadows are cleared before this frame is drawn.
			ClearDraggedGlyphs(glyphContainer);

			var containerDesigner = dragDropInfo.ContainerGlyph.ComponentDesigner as IReportItemCompositeDesigner;
			var reportComponentDesigner = dragDropInfo.ContainerGlyph.ComponentDesigner as ReportComponentDesigner;

			// Toolbox item preview: only the ReportItem category draws, a rectangle at container
			// origin plus the snapped delta with the type's preferable size, followed by dimension
			// helpers.
			if (dragDropInfo.DataObjectNavigator != null && dragDropInfo.Glyphs == null &&
				dragDropInfo.ContainerGlyph != null && dragDropInfo.ContainerGlyph.ComponentDesigner != null)
			{
				if (dragDropInfo.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportItem ||
					containerDesigner == null || reportComponentDesigner == null)
				{
					return;
				}

				var preferableSize = GetPreferableSize(dragDropInfo.DataObjectNavigator.ObjectType, reportComponentDesigner);
				var sizeToDraw = reportComponentDesigner.ConversionService.ToDisplaySize(preferableSize.Width, preferableSize.Height);
				var delta = conversionService.ToDisplaySize(designSurfaceConstraintsService.ConstrainedDelta);

				var bounds = new Rectangle(glyphContainer.Bounds.Location + delta, sizeToDraw);

				Utils.DrawDraggedDataObject(glyphContainer.Component, bounds,
					dragDropInfo.DataObjectNavigator.ObjectType, reportComponentDesigner.GetDesignerBackColor());

				var unit = conversionService.DefaultLengthUnit;
				var newSizeWithGridSpacing = conversionService.DisplaySizeToDesignSizeWithGridSpacing(bounds.Size, unit);


				var oldSizeWithGridSpacing = conversionService.DisplaySizeToDesignSizeWithGridSpacing(glyphContainer.Bounds.Size, unit);

				var newLocationWithGridSpacing = conversionService.DisplayPointToDesignPointWithGridSpacing(glyphContainer.Bounds.Location, unit);

				// Offset of the preview from the container origin, turned into a grid-spaced
				// design size used as the helper's position.
				var left = bounds.Left - glyphContainer.Bounds.Left;
				var top = bounds.Top - glyphContainer.Bounds.Top;
				var sizeChanges = conversionService.DisplaySizeToDesignSizeWithGridSpacing(new Size(left, top), unit);
				var color = reportComponentDesigner.GetDesignerBackColor();
				// draw guid lines
				if (dragDropInfo.DataObjectNavigator.ObjectType == typeof(Line))
				{
					// using line controller
					var startPoint = bounds.Location;
					// Lines get guide lines from the top-left to the bottom-right of the preview
					// rectangle.
					var endPoint = new Point(startPoint.X + bounds.Width, startPoint.Y + bounds.Height);
					DimensionLinesController.AddDimensionHelperLines(HitTestPoints.HitMove, glyphContainer.Bounds, startPoint, endPoint, color);
				}
				else
				{
					DimensionLinesController.AddDimensionHelper(new RectangleF(
						sizeChanges.Width.ToInches(), sizeChanges.Height.ToInches(),
						newSizeWithGridSpacing.Width.ToInches(), newSizeWithGridSpacing.Height.ToInches()
						), bounds, new RectangleF(0, 0, oldSizeWithGridSpacing.Width.ToInches(), oldSizeWithGridSpacing.Height.ToInches()), glyphContainer.Bounds,
						HitTestPoints.HitMove, color);
				}

				return;
			}

			// Glyph previews only draw when the first glyph belongs to this container, so drags
			// toward another container draw nothing here.
			if (dragDropInfo.Glyphs == null || dragDropInfo.Glyphs.Count == 0 || !dragDropInfo.CanContainerAccept(true) ||
				containerDesigner == null || reportComponentDesigner == null || !containerDesigner.Contains(dragDropInfo.Glyphs[0].ComponentDesigner as ReportItemDesigner) ||
				dragDropInfo.BehaviorService == null)
				return;

			var startDisplaySize = conversionService.ToDisplaySize(designSurfaceConstraintsService.ConstrainedDelta);
			var startOffset = new Point(startDisplaySize.Width, startDisplaySize.Height);

			// Each dragged glyph is drawn at its bounds shifted by the snapped delta.
			foreach (Glyph g in dragDropInfo.Glyphs)
			{
				Rectangle dragBounds = g.Bounds;
				dragBounds.Offset(startOffset);
				g.DrawDragged(dragBounds);
			}

			DrawDimensionLines(serviceProvider, startOffset);
		}

		/// <summary>
		/// Shows dimension helpers for the primary selection's glyph, offset by the drag offset
		/// snapped to the grid; nothing is drawn when that selection is not a report item or has no
		/// glyph.
		/// </summary>
		private void DrawDimensionLines(IServiceProvider site, Point offset)
		{
			var s = Utils.GetService<ISelectionService>(site, "ISelectionService");
			if (!(s.PrimarySelection is ReportItem primarySelection))
			{
				return;
			}

			var glyph = Utils.GetGlyph(primarySelection);
			if (glyph == null)
			{
				return;
			}

			var cs = Utils.GetService<ConversionService>(site, "ConversionService");
			var rect = glyph.Bounds;
			// A zero-size rectangle at the offset, so snapping only adjusts the location.
			var size = new Rectangle(offset, new Size()) ;
			var change = cs.SnapToGrid(size, false);
			var snapOffset = change.Location;
			rect.Offset(snapOffset);
			DimensionLinesController.AddDimensionHelper(glyph.Component as ReportItem, rect, Point.Empty, HitTestPoints.HitMove);
		}

		#endregion

		#region Protected Static Functions

		/// <summary>
		/// Resolves a designer type for the dropped type, first from the ComponentsDesigners table,
		/// then from its DesignerAttribute if it is not already a ReportItemDesigner subclass, and
		/// asks the culture service for that designer's preferable size.
		/// </summary>
		protected static DesignSize GetPreferableSize(Type objectType, ReportComponentDesigner containerDesigner)
		{
			Attribute[] componentsAttributes;
			if (ComponentsDesigners.Attributes.TryGetValue(objectType, out componentsAttributes))
			{
				var designerAttribute = componentsAttributes.FirstOrDefault(a => a is DesignerAttribute) as DesignerAttribute;
				if (designerAttribute != null)
				{
					objectType = Type.GetType(designerAttribute.DesignerTypeName);
				}
			}

			//We have a designer type at this point make sure it is ReportItem designer
			if (!objectType.IsSubclassOf(typeof(ReportItemDesigner)))
			{
				var designerAtribute = (DesignerAttribute)TypeDescriptor.GetAttributes(objectType)[typeof(DesignerAttribute)];
				if (designerAtribute != null)
				{
					objectType = Type.GetType(designerAtribute.DesignerTypeName);
				}
			}

			var instance = containerDesigner.DesignerCultureService.GetPreferableComponentSize(objectType);
			bool lineIgnore = objectType == typeof(LineDesigner);
			// A zero preferable length falls back to the container's length, except for lines,
			// which keep 0.
			var width = (instance.Width.ToTwips() == 0 && !lineIgnore) ? containerDesigner.ComponentWidth : instance.Width;
			var height = (instance.Height.ToTwips() == 0 && !lineIgnore) ? containerDesigner.ComponentHeight : instance.Height;
			return new DesignSize(width, height);
		}

		#endregion

		internal GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.DecorationLayer GetDecorationLayer(Glyph glyph)
		{
			// Null when the glyph has no sited component.
			if (glyph == null || glyph.Component == null || glyph.Component.Site == null)
				return null;

			var host = glyph.Component.Site;
			return host.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.DecorationLayer)) as GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.DecorationLayer;
		}

		#region dimensionlines controllers
		/// <summary>
		/// Created on demand by EnsureDimensionLinesController.
		/// </summary>
		internal DimensionLinesController DimensionLinesController { get; set; }
		#endregion
		#region surface
		private IDesignSurface SurfaceConstraints { get; set; }
		#endregion

		/// <summary>
		/// Adds dimension helper for specified glyph references.
		/// </summary>
		/// <param name="glyph">The glyph reference</param>
		protected void AddDimensionHelper(Glyph glyph)
		{
			// Uses the hit area recorded at mouse down to decide which handle the helper
			// describes.
			EnsureDimensionLinesController(glyph);
			var s = Utils.GetService<ISelectionService>(glyph.Component.Site, "ISelectionService");
			if (s.PrimarySelection is ReportItem primarySelection)
			{
				DimensionLinesController.AddDimensionHelper(primarySelection, Utils.GetOuterClientRectangle(glyph.ComponentDesigner as ReportComponentDesigner),
					Point.Empty, _hitTestPoints);
			}
		}

		/// <summary>
		/// Converts a twips point to display units for a section: the section's report offset is
		/// subtracted first and its glyph location added after. Without a definition designer, or
		/// when the control is not a report component designer, the point is converted with no
		/// offset. sectionIndex must be a valid index into the sections panel's controls.
		/// </summary>
		internal static Point ConvertSnapCoordinates(PointF p, int sectionIndex, Glyph glyphContainer, ConversionService conversionService)
		{
			var designer = Utils.GetReportDefinitionDesigner(glyphContainer.Component);
			var delta = Point.Empty;
			if (designer != null)
			{
				var ctrl = designer.SectionsPanel.Controls[sectionIndex];
				var reportsComponentDesigner = ctrl as ReportComponentDesigner;
				if (reportsComponentDesigner != null)
				{
					p -= reportsComponentDesigner.GetReportOffset();
					delta = reportsComponentDesigner.ControlGlyph.Bounds.Location;

				}
			}
			return new Point(conversionService.HorizontalTwipsToDisplayUnits(p.X) + delta.X, conversionService.VerticalTwipsToDisplayUnits(p.Y) + delta.Y);
		}
	}
}
