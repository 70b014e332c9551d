/*
 * Places box-shaped annotations in world space and keeps linked points attached to them. A figure
 * stores its anchor in axis values, and recalcOnRedraw converts it to world coordinates.
 * transformPoint maps a local point of the Width by Height box onto that world anchor: it
 * subtracts the anchor placement offset, then applies the rotation. Sticky points are held by weak
 * reference per anchor index and are moved to their anchor on each recalc. The collection's order
 * is the draw order.
 */
using System.Collections;
using System.Drawing;
using System;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations
{
	/// <summary>
	/// Summary description for AnnotationFigure.
	/// </summary>
	internal abstract class AnnotationFigure : Annotation
	{
		private float anchorPointX = 0;
		private float anchorPointY = 0;
		private float worldAnchorPointX;
		private float worldAnchorPointY;
		private float width;
		private float height;
		private float rotationAngle;
		private AnchorPlacementType anchorPlacement;

		/// <summary>
		/// Cached sine and cosine of RotationAngle, kept current by its setter; the defaults match
		/// an angle of zero.
		/// </summary>
		private double cosOfRotationAngle = 1;
		private double sinOfRotationAngle = 0;

		/// <summary>
		/// Holds one list of WeakReference per anchor index, and each slot stays null until a point
		/// is attached there. A subclass must allocate this array before recalcOnRedraw, which
		/// reads its Length.
		/// </summary>
		internal ArrayList[] stickedPoints;

		internal abstract PointF GetAnchorPoint(int pointIndex);
		public abstract int AnchorPointsCount { get; }

		public float AnchorPointX
		{
			get
			{
				return anchorPointX;
			}
			set
			{
				anchorPointX = value;
			}
		}

		public float AnchorPointY
		{
			get
			{
				return anchorPointY;
			}
			set
			{
				anchorPointY = value;
			}
		}

		public float Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value; 
			}
		}

		public float Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		public float RotationAngle
		{
			get
			{
				return rotationAngle;
			}
			set
			{
				rotationAngle = value;
				// Converts degrees to radians; for example, 90 gives PI/2, so sin is 1 and cos is
				// about 0.
				double angle = rotationAngle / 180 * Math.PI;
				sinOfRotationAngle = Math.Sin(angle);
				cosOfRotationAngle = Math.Cos(angle);
			}
		}

		public AnchorPlacementType AnchorPlacement
		{
			get
			{
				return anchorPlacement;
			}
			set
			{
				anchorPlacement = value;
			}
		}

		public AnnotationFigure()
		{
			AnchorPlacement = AnchorPlacementType.Center;
		}

		internal Vector2d transformPoint(Vector2d point)
		{
			// Offset of the anchor inside the local box, where (0,0) is the bottom-left corner and
			// Y grows upward. An unlisted placement leaves the offset at zero.
			Vector2d toAnchorPointVector = Vector2d.Zero;

			switch (AnchorPlacement)
			{
				case AnchorPlacementType.Bottom:
					toAnchorPointVector = new Vector2d(Width / 2, 0);
					break;
				case AnchorPlacementType.BottomLeft:
					toAnchorPointVector = new Vector2d(0, 0);
					break;
				case AnchorPlacementType.BottomRight:
					toAnchorPointVector = new Vector2d(Width, 0);
					break;
				case AnchorPlacementType.Center:
					toAnchorPointVector = new Vector2d(Width / 2, Height / 2);
					break;
				case AnchorPlacementType.Left:
					toAnchorPointVector = new Vector2d(0, Height / 2);
					break;
				case AnchorPlacementType.Right:
					toAnchorPointVector = new Vector2d(Width, Height / 2);
					break;
				case AnchorPlacementType.Top:
					toAnchorPointVector = new Vector2d(Width / 2, Height);
					break;
				case AnchorPlacementType.TopLeft:
					toAnchorPointVector = new Vector2d(0, Height);
					break;
				case AnchorPlacementType.TopRight:
					toAnchorPointVector = new Vector2d(Width, Height);
					break;
			}

			// Example: Center placement with Width 10 and Height 4 gives offset (5,2), so local
			// point (10,4) becomes (5,2). At 90 degrees the rotation below turns that into (2,-5),
			// and then the world anchor is added.
			Vector2d vectorFromToAncorpoint = point - toAnchorPointVector;
			Vector2d rotatedVector = vectorFromToAncorpoint;
			if (RotationAngle != 0)
			{
				rotatedVector.X = (float)(cosOfRotationAngle * vectorFromToAncorpoint.X + sinOfRotationAngle * vectorFromToAncorpoint.Y);
				rotatedVector.Y = (float)(-sinOfRotationAngle * vectorFromToAncorpoint.X + cosOfRotationAngle * vectorFromToAncorpoint.Y);
			}

			return new Vector2d(worldAnchorPointX, worldAnchorPointY) + rotatedVector;
		}

		public void attachStickyPoint(StickyPoint stickyPoint, int anchorPointIndex)
		{
			// Only a weak reference is kept, so the figure does not keep the point alive;
			// references to collected points are pruned in recalcOnRedraw.
			WeakReference weakReference = new WeakReference(stickyPoint);
			if (stickedPoints[anchorPointIndex] == null)
				stickedPoints[anchorPointIndex] = new ArrayList();
			stickedPoints[anchorPointIndex].Add(weakReference);
			// Marks the point so that AnnotationLink.recalcOnRedraw stops overwriting its world
			// position.
			stickyPoint.IsSticked = true;
		}

		public bool detachStickyPoint(StickyPoint stickyPoint, int anchorPointIndex)
		{
			// The method returns right after Remove because changing an ArrayList ends any
			// enumeration over it. Only the first matching entry is removed.
			foreach (WeakReference weakRef in stickedPoints[anchorPointIndex])
				if (object.Equals(weakRef.Target, stickyPoint))
				{
					stickedPoints[anchorPointIndex].Remove(weakRef);
					stickyPoint.IsSticked = false;
					return true;
				}
			return false;
		}

		/// <summary>
		/// Checks each anchor slot and stops at the first match; returns false when the point is
		/// attached nowhere.
		/// </summary>
		public bool detachStickyPoint(StickyPoint stickyPoint)
		{
			for (int i = 0; i < AnchorPointsCount; ++i)
				if (stickedPoints[i] != null)
					foreach (WeakReference weakRef in stickedPoints[i])
						if (object.Equals(weakRef.Target, stickyPoint))
						{
							stickedPoints[i].Remove(weakRef);
							stickyPoint.IsSticked = false;
							return true;
						}
			return false;
		}

		/// <summary>
		/// Uses the raw value on any axis that is null, then moves each live sticky point to its
		/// anchor's current world position.
		/// </summary>
		internal override void recalcOnRedraw(Axis axisX, Axis axisY)
		{
			worldAnchorPointX = (axisX != null) ? axisX.ToWorldFromValue(AnchorPointX) : AnchorPointX;
			worldAnchorPointY = (axisY != null) ? axisY.ToWorldFromValue(AnchorPointY) : AnchorPointY;

			for (int i = 0; i < stickedPoints.Length; ++i)
			{
				ArrayList perPointStickedPoints = stickedPoints[i];
				if (perPointStickedPoints != null)
				{
					// Removing a dead reference invalidates the enumerator, so the scan breaks and
					// restarts until a full pass finds no dead entries.
					bool needToRebuild = true;
					while (needToRebuild)
					{
						needToRebuild = false;
						foreach (WeakReference weakRef in perPointStickedPoints)
						{
							StickyPoint stickyPoint = (StickyPoint)weakRef.Target;
							if (stickyPoint != null)
								stickyPoint.WorldPoint = GetAnchorPoint(i);
							else
							{
								perPointStickedPoints.Remove(weakRef);
								needToRebuild = true;
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Typed list whose order is the draw order used by AnnotationPlane, so later entries are drawn
	/// over earlier ones.
	/// </summary>
	internal sealed class AnnotationsCollection : CollectionBase
	{
		public Annotation this[int index]
		{
			get { return ((Annotation)List[index]); }
		}
		public int Add(Annotation value)
		{
			return (List.Add(value));
		}
		public void AddRange(Annotation[] value)
		{
			if (value != null && value.Length > 0)
				foreach (Annotation annn in value)
					Add(annn);
		}

		public bool Contains(Annotation value)
		{
			return (List.Contains(value));
		}
		public void CopyTo(Annotation[] array, int index)
		{
			List.CopyTo(array, index);
		}
		public int IndexOf(Annotation value)
		{
			return (List.IndexOf(value));
		}
		public void Insert(int index, Annotation value)
		{
			List.Insert(index, value);
		}
		public void Remove(Annotation value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Moving an annotation to the end makes it draw last, on top. An annotation that is not in
		/// the collection throws instead of being added.
		/// </summary>
		public void BringToFront(Annotation objectToMove)
		{
			if (!Contains(objectToMove))
				throw new ArgumentException("Only objects belonging to AnnotationsCollection can be moved.");

			Remove(objectToMove);
			Add(objectToMove);
		}

		/// <summary>
		/// Inserting at index 0 makes the annotation draw first, beneath all others.
		/// </summary>
		public void BringToBottom(Annotation objectToMove)
		{
			if (!Contains(objectToMove))
				throw new ArgumentException("Only objects belonging to AnnotationsCollection can be moved.");

			Remove(objectToMove);
			Insert(0, objectToMove);
		}

		/// <summary>
		/// Asks each figure in turn to release the point and stops at the first one that held it;
		/// annotations that are not figures are skipped.
		/// </summary>
		public void DetachPoint(StickyPoint stickyPoint)
		{
			foreach (Annotation at in this)
				if ((at as AnnotationFigure) != null)
					if ((at as AnnotationFigure).detachStickyPoint(stickyPoint))
						break;
		}

		/// <summary>
		/// Returns a snapshot, so later changes to the collection do not affect the returned array.
		/// </summary>
		public Annotation[] ToArray()
		{
			int count = Count;
			Annotation[] res = new Annotation[count];
			for (int i = 0; i < count; ++i)
			{
				res[i] = this[i];
			}
			return res;
		}
	}


	/// <summary>
	/// Pairs a fixed point, read through X and Y, with a world point that recalculation overwrites;
	/// both start out equal.
	/// </summary>
	internal sealed class StickyPoint
	{
		private bool isSticked = false;
		private PointF thisPoint;
		private PointF worldPoint;

		public PointF WorldPoint
		{
			get
			{
				return worldPoint;
			}
			set
			{
				worldPoint = value;
			}
		}

		public float X
		{
			get
			{
				return thisPoint.X;
			}
		}

		public float Y
		{
			get
			{
				return thisPoint.Y;
			}
		}

		public bool IsSticked
		{
			get
			{
				return isSticked;
			}
			set
			{
				isSticked = value;
			}
		}


		public StickyPoint(float x, float y)
			: this(new PointF(x, y))
		{
		}

		public StickyPoint(PointF p)
		{
			worldPoint = thisPoint = p;
		}
	}
}
