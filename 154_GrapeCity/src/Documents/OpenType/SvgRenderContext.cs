/*
 * Tracks the current transform, x/y position, length unit and unit value while SVG content is
 * rendered, and accumulates a bounding box of the areas reported to it. PushState and PopState
 * save and restore the transform, position and length settings on a linked stack. Popped nodes go
 * onto a free list for reuse. ApplyTransform, Translate and SetLength change the current values
 * between a push and its matching pop. ExpandBounds grows the box, which callers read back through
 * the Bounds properties. A list of paths exists only when requested at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
	internal partial class SvgRenderContext : ISvgElement
	{
		#region fields
		/// <summary>
		/// Top of the saved-state stack; null when nothing is pushed.
		/// </summary>
		SavedState savedStates;
		/// <summary>
		/// Nodes released by PopState, reused by PushState so that repeated push/pop pairs do not
		/// allocate.
		/// </summary>
		SavedState freeStates;
		/// <summary>
		/// Null unless collectPaths was true, so GraphicsPaths can return null.
		/// </summary>
		readonly List<GraphicsPath> graphicsPaths;
		readonly string[] classNames;
		Matrix transform;
		float x;
		float y;
		SvgLengthUnits lengthUnit;
		float unitValue;
		float boundsLeft;
		float boundsTop;
		float boundsRight;
		float boundsBottom;
		bool hasBounds;
		#endregion

		#region constructor
		internal SvgRenderContext(string[] classNames, Matrix transform, bool collectPaths, float x, float y, SvgLengthUnits lengthUnit, float unitValue)
		{
			this.classNames = classNames;
			this.transform = transform;
			this.x = x;
			this.y = y;
			this.lengthUnit = lengthUnit;
			this.unitValue = unitValue;
			if (collectPaths)
			{
				this.graphicsPaths = new List<GraphicsPath>();
			}
		}
		#endregion

		#region methods
		internal void PushState()
		{
			SavedState state;
			if (freeStates != null)
			{
				state = freeStates;
				freeStates = state.next;
			}
			else
			{
				state = new SavedState();
			}
			// The reused node's old link is overwritten here, so it leaves the free list cleanly.
			state.next = savedStates;
			state.transform = transform;
			// x and y are stored in the viewWidth/viewHeight slots and restored from the same
			// slots in PopState.
			state.viewWidth = x;
			state.viewHeight = y;
			state.lengthUnits = lengthUnit;
			state.unitValue = unitValue;
			savedStates = state;

		}
		/// <summary>
		/// Must follow a matching PushState; on an empty stack savedStates is null and the first
		/// dereference throws NullReferenceException.
		/// </summary>
		internal void PopState()
		{
			SavedState state = savedStates;
			savedStates = state.next;
			transform = state.transform;
			x = state.viewWidth;
			y = state.viewHeight;
			lengthUnit = state.lengthUnits;
			unitValue = state.unitValue;

			state.next = freeStates;
			freeStates = state;
		}
		public void ApplyTransform(Matrix matrix)
		{
			// Replaces the current transform rather than composing with it; restoring the previous
			// one relies on PopState.
			this.transform = matrix;
		}
		public void Translate(float x, float y)
		{
			// Overwrites the position instead of offsetting it.
			this.x = x;
			this.y = y;
		}
		public void SetLength(SvgLength length)
		{
			var units = length.Units;
			bool handled = false;

			switch (units)
			{
				// Steps one size up, e.g. Medium becomes Large. Starting from XXLarge or a
				// non-keyword unit falls to the default case, leaving handled false.
				case SvgLengthUnits.Larger:
					handled = true;
					switch (this.lengthUnit)
					{
						case SvgLengthUnits.XXSmall: this.lengthUnit = SvgLengthUnits.XSmall; break;
						case SvgLengthUnits.XSmall: this.lengthUnit = SvgLengthUnits.Small; break;
						case SvgLengthUnits.Small: this.lengthUnit = SvgLengthUnits.Medium; break;
						case SvgLengthUnits.Medium: this.lengthUnit = SvgLengthUnits.Large; break;
						case SvgLengthUnits.Large: this.lengthUnit = SvgLengthUnits.XLarge; break;
						case SvgLengthUnits.XLarge: this.lengthUnit = SvgLengthUnits.XXLarge; break;
						default: handled = false; break;
					}
					break;

				// Mirror of Larger: XXSmall or a non-keyword unit is not handled here.
				case SvgLengthUnits.Smaller:
					handled = true;
					switch (this.lengthUnit)
					{
						case SvgLengthUnits.XXLarge: this.lengthUnit = SvgLengthUnits.XLarge; break;
						case SvgLengthUnits.XLarge: this.lengthUnit = SvgLengthUnits.Large; break;
						case SvgLengthUnits.Large: this.lengthUnit = SvgLengthUnits.Medium; break;
						case SvgLengthUnits.Medium: this.lengthUnit = SvgLengthUnits.Small; break;
						case SvgLengthUnits.Small: this.lengthUnit = SvgLengthUnits.XSmall; break;
						case SvgLengthUnits.XSmall: this.lengthUnit = SvgLengthUnits.XXSmall; break;
						default: handled = false; break;
					}
					break;

				default:
					// Units numbered 16 and above are adopted as the current unit without changing
					// unitValue.
					if ((int)units >= 16)
					{
						this.lengthUnit = units;
						handled = true;
					}
					break;
			}

			// Any case not resolved above stores a computed value and switches the unit to Number,
			// e.g. Larger applied while the unit is XXLarge.
			if (!handled)
			{
				this.unitValue = length.a(this, SvgPaintType2.d);
				this.lengthUnit = SvgLengthUnits.Number;
			}
		}
		public IDisposable PushClip(RectangleF rect)
		{
			return null;
		}
		internal void ExpandBounds(RectangleF rect)
		{
			float left = rect.X;
			float top = rect.Y;
			float right = rect.X + rect.Width;
			float bottom = rect.Y + rect.Height;

			// The first rectangle sets the box outright, so an empty box is never unioned with
			// zeros.
			if (!hasBounds)
			{
				// 初期値
				boundsLeft = left;
				boundsTop = top;
				boundsRight = right;
				boundsBottom = bottom;

				hasBounds = true;
			}
			else
			{
				// Union: boxes (0,0,10,5) then (-2,3,4,4) give left -2, top 0, right 10, bottom 7.
				if (left < boundsLeft) boundsLeft = left;
				if (top < boundsTop) boundsTop = top;
				if (boundsRight < right) boundsRight = right;
				if (boundsBottom < bottom) boundsBottom = bottom;
			}
		}
		#endregion

		#region properties

		public Matrix Transform
		{
			get { return this.transform; }
		}
		public float X
		{
			get { return this.x; }
		}
		public float Y
		{
			get { return this.y; }
		}
		public SvgLengthUnits LengthUnit
		{
			get { return this.lengthUnit; }
		}
		public float Width
		{
			get { return NumberFormatter.t(this.lengthUnit, this.unitValue); }
		}
		public float Height
		{
			// Returns the raw unitValue, unlike Width, which passes it through NumberFormatter.t
			// with the unit.
			get { return this.unitValue; }
		}

		public string[] ClassNames
		{
			get { return this.classNames; }
		}

		#endregion

		#region bounds

		/// <summary>
		/// The four Bounds values are meaningful only once this is true.
		/// </summary>
		internal bool HasBounds
		{
			get { return this.hasBounds; }
		}
		internal float BoundsLeft
		{
			get { return this.boundsLeft; }
		}
		internal float BoundsTop
		{
			get { return this.boundsTop; }
		}
		internal float BoundsRight
		{
			get { return this.boundsRight; }
		}
		internal float BoundsBottom
		{
			get { return this.boundsBottom; }
		}

		internal List<GraphicsPath> GraphicsPaths
		{
			get { return this.graphicsPaths; }
		}

		#endregion
	}
}
