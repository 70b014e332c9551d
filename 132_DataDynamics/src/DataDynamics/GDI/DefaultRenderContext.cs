using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataDynamics.GDI
{
	/// <summary>
	/// The drawing state of a metafile being played back: the selected GDI objects, the mapping
	/// mode with its window and viewport, the world transform, the saved-state stack (SaveDC /
	/// RestoreDC) and the object handle table. Logical coordinates map to device units here;
	/// a device context that draws somewhere derives from it.
	/// </summary>
	internal class DefaultRenderContext
	{
		private ContextState _state;
		private readonly List<ContextState> _states = new List<ContextState>();
		private ArrayList _handleTable = new ArrayList();
		private readonly Stack<ArrayList> _handleTableStack = new Stack<ArrayList>();
		private Matrix _scaleTransform = new Matrix();

		public DefaultRenderContext()
		{
			// A black solid brush and pen, 9-point Arial, black text on white, top-left aligned
			// text, transparent background fill, winding fill and the text mapping mode.
			_state = new ContextState
			{
				Brush = new SolidBrush(Color.Black),
				Pen = new Pen(Color.Black),
				Font = new Font("Arial", 9f),
				MapMode = MapMode.Text,
				TextColor = Color.Black,
				BackColor = Color.White,
				TextAlign = GdiTextAlign.TA_TOP,
				BackgroundFillMode = GdiBackgroundFillMode.Transparent,
				PolyFillMode = GdiPolyFillMode.Winding,
				Rop2 = ROP2.NOP,
				Transform = new Matrix(),
				Id = -1
			};
		}

		#region Saved states

		/// <summary>
		/// One saved drawing state. The world transform is never changed in place, so a copy of
		/// the struct is a snapshot.
		/// </summary>
		public struct ContextState
		{
			public Brush Brush;
			public Pen Pen;
			public Font Font;
			public int FontEscapement;
			public MapMode MapMode;
			public Color TextColor;
			public Color BackColor;
			public GdiTextAlign TextAlign;
			public GdiBackgroundFillMode BackgroundFillMode;
			public GdiPolyFillMode PolyFillMode;
			public ROP2 Rop2;
			public Size WindowExtent;
			public Size ViewportExtent;
			public Point WindowOrigin;
			public Point ViewportOrigin;
			public Matrix Transform;
			/// <summary>The id given to Save, or -1.</summary>
			public int Id;
		}

		public ContextState State
		{
			get { return _state; }
			set { _state = value; }
		}

		public void Save()
		{
			Save(-1);
		}

		/// <summary>Pushes the current state, marked with an id that RestoreWithID finds.</summary>
		public void Save(int contextId)
		{
			var saved = _state;
			saved.Id = contextId;
			_states.Add(saved);
		}

		/// <summary>
		/// RestoreDC: a negative value pops that many states (-1 the last one saved); a positive
		/// one pops until that many states remain. The last state popped becomes current.
		/// Returns the number of states popped.
		/// </summary>
		public int Restore(int relative)
		{
			int target = relative < 0 ? _states.Count + relative : relative;
			if (target < 0) target = 0;
			int popped = 0;
			while (_states.Count > target)
			{
				_state = _states[_states.Count - 1];
				_states.RemoveAt(_states.Count - 1);
				popped++;
			}
			return popped;
		}

		/// <summary>
		/// Pops back to (and including) the latest state saved with this id, which becomes
		/// current. Returns the popped states, oldest first, or null when no state has the id.
		/// </summary>
		public ContextState[] RestoreWithID(int stateId)
		{
			int index = _states.FindLastIndex(s => s.Id == stateId);
			if (index < 0)
				return null;
			var popped = _states.GetRange(index, _states.Count - index).ToArray();
			_states.RemoveRange(index, _states.Count - index);
			_state = popped[0];
			return popped;
		}

		public ArrayList HandleTable
		{
			get { return _handleTable; }
		}

		/// <summary>Keeps a copy of the handle table; handles added later are not in it.</summary>
		public void SaveHandleTable()
		{
			_handleTableStack.Push(new ArrayList(_handleTable));
		}

		/// <summary>Disposes the handles of the current table and puts the saved one back.</summary>
		public void RestoreHandleTable()
		{
			if (_handleTableStack.Count == 0)
				return;
			foreach (var handle in _handleTable)
			{
				var saved = _handleTableStack.Peek();
				var disposable = handle as IDisposable;
				if (disposable != null && !saved.Contains(handle))
					disposable.Dispose();
			}
			_handleTable = _handleTableStack.Pop();
		}

		#endregion

		#region Selected objects and modes

		public Brush Brush
		{
			get { return _state.Brush; }
			set { _state.Brush = value; }
		}

		public Pen Pen
		{
			get { return _state.Pen; }
			set { _state.Pen = value; }
		}

		public Font Font
		{
			get { return _state.Font; }
			set { _state.Font = value; }
		}

		public int FontEscapement
		{
			get { return _state.FontEscapement; }
			set { _state.FontEscapement = value; }
		}

		public MapMode MapMode
		{
			get { return _state.MapMode; }
			set { _state.MapMode = value; }
		}

		public Color TextColor
		{
			get { return _state.TextColor; }
			set { _state.TextColor = value; }
		}

		public Color BackColor
		{
			get { return _state.BackColor; }
			set { _state.BackColor = value; }
		}

		public GdiTextAlign TextAlign
		{
			get { return _state.TextAlign; }
			set { _state.TextAlign = value; }
		}

		public GdiBackgroundFillMode BackgroundFillMode
		{
			get { return _state.BackgroundFillMode; }
			set { _state.BackgroundFillMode = value; }
		}

		public GdiPolyFillMode PolyFillMode
		{
			get { return _state.PolyFillMode; }
			set { _state.PolyFillMode = value; }
		}

		public ROP2 Rop2
		{
			get { return _state.Rop2; }
			set { _state.Rop2 = value; }
		}

		public Size WindowExtent
		{
			get { return _state.WindowExtent; }
			set { _state.WindowExtent = value; }
		}

		public Size ViewportExtent
		{
			get { return _state.ViewportExtent; }
			set { _state.ViewportExtent = value; }
		}

		public Point WindowOrigin
		{
			get { return _state.WindowOrigin; }
			set { _state.WindowOrigin = value; }
		}

		public Point ViewportOrigin
		{
			get { return _state.ViewportOrigin; }
			set { _state.ViewportOrigin = value; }
		}

		#endregion

		#region Path under construction

		public GraphicsPath CurrentPath { get; set; }

		public bool IsPathUnderConstruction { get; set; }

		public PointF CurrentPoint { get; set; }

		public SizeF Frame { get; set; }

		#endregion

		#region Transforms

		/// <summary>The EMF+ page scale; the device changes it in place.</summary>
		public Matrix ScaleTransform
		{
			get { return _scaleTransform; }
			set { _scaleTransform = value ?? new Matrix(); }
		}

		public void SetTransform(Matrix matrix)
		{
			_state.Transform = matrix == null ? new Matrix() : matrix.Clone();
		}

		public void MultiplyTransform(Matrix matrix, MatrixOrder order)
		{
			var transform = _state.Transform.Clone();
			transform.Multiply(matrix, order);
			_state.Transform = transform;
		}

		/// <summary>
		/// Logical to device units: the window/viewport mapping of the isotropic and anisotropic
		/// modes (SetWindowExtEx), then the world transform.
		/// </summary>
		protected PointF LogicalToDevice(PointF point)
		{
			if ((MapMode == MapMode.AnIsotropic || MapMode == MapMode.Isotropic) &&
				WindowExtent.Width != 0 && WindowExtent.Height != 0)
			{
				float scaleX = (float)ViewportExtent.Width / WindowExtent.Width;
				float scaleY = (float)ViewportExtent.Height / WindowExtent.Height;
				point = new PointF((point.X - WindowOrigin.X) * scaleX + ViewportOrigin.X,
					(point.Y - WindowOrigin.Y) * scaleY + ViewportOrigin.Y);
			}
			else
			{
				point = new PointF(point.X - WindowOrigin.X + ViewportOrigin.X, point.Y - WindowOrigin.Y + ViewportOrigin.Y);
			}
			var pts = new[] { point };
			_state.Transform.TransformPoints(pts);
			return pts[0];
		}

		public virtual void TransformPoint(ref PointF point)
		{
			point = LogicalToDevice(point);
		}

		public void TransformPoints(PointF[] points)
		{
			for (int i = 0; i < points.Length; i++)
				TransformPoint(ref points[i]);
		}

		/// <summary>Only two corners are mapped, so a rotation gives no bounding box.</summary>
		public RectangleF TransformRectangle(RectangleF rect)
		{
			var points = new[] { rect.Location, new PointF(rect.Right, rect.Bottom) };
			TransformPoints(points);
			return RectangleF.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y);
		}

		/// <summary>The mapping's scale and rotation without its offsets (for sizes).</summary>
		public void TransformPointScaleOnly(ref PointF point)
		{
			var origin = LogicalToDevice(PointF.Empty);
			var mapped = LogicalToDevice(point);
			point = new PointF(mapped.X - origin.X, mapped.Y - origin.Y);
		}

		/// <summary>Applies the EMF+ page scale only.</summary>
		public void ScaleTransformPoint(ref PointF point)
		{
			var pts = new[] { point };
			_scaleTransform.TransformPoints(pts);
			point = pts[0];
		}

		/// <summary>The pen width in device units, at least one unit.</summary>
		public virtual float TransformedPenWidth
		{
			get
			{
				var size = new PointF(Pen.Width, 0);
				TransformPointScaleOnly(ref size);
				float width = (float)Math.Sqrt(size.X * size.X + size.Y * size.Y);
				return width < 1f ? 1f : width;
			}
		}

		#endregion
	}
}
