/*
 * Draws one side of an arc-shaped error bar centred on the origin, with an optional short radial
 * cap at its far end. The attachment agent sets the start angle and radius, and sweep sets the arc
 * length. The plus/minus flag given to the constructor decides which way from the start the arc
 * runs. The arc and cap paths exist only after _renderRefresh builds them; _paths, _draw and hit
 * testing then read them.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _RadErrorBarPrototype : _PathPrototype, IRadErrorBarPrototype
	{
		#region public interface:
		public _RadErrorBarPrototype(bool isPlus, bool hasCap) { this.s = isPlus; this.t = hasCap; this.u = 0; }
	
		/// <summary>
		/// NaN is ignored, so the previous start angle stays.
		/// </summary>
		public void _setStart(double value) { if (!double.IsNaN(value)) { this.v = value; } }
		public double _getStart() { return this.v; }
		/// <summary>
		/// NaN and negative values are ignored; the radius starts at 0 from the constructor.
		/// </summary>
		public void _setRadius(double value) { if (!double.IsNaN(value) && value >= 0) { this.u = value; } }
		public double _getRadius() { return this.u; }
		public double sweep { get { return this.w; } set { if (!double.IsNaN(value)) { this.w = value; } } }

		/// <summary>
		/// The box is the full circle's square, 2r wide, whatever the sweep.
		/// </summary>
		public override IRectangle _box() { return new _Rectangle(-this.u, -this.u, this.u * 2, this.u * 2); }
		/// <summary>
		/// Junction is the point at the start angle on the circle, mapped through the matrix.
		/// </summary>
		public override IPoint _junction(IMatrix matrix, PointAttachInfo info) { return _MatrixUtility._transformPoint(matrix, new _Point(GrapeCity.DataVisualization.TypeScript.Math.cos(this.v) * this.u, GrapeCity.DataVisualization.TypeScript.Math.sin(this.v) * this.u), null); }
		#endregion

		protected override List<IPath> _paths()
		{
			List<IPath> paths = new List<IPath>();
			if (this.x != null)
			{
				paths.push(this.x);
			}
			if (this.y != null)
			{
				paths.push(this.y);
			}
			return paths;
		}

		public override void _refresh(IRender render)
		{		
		}

		public override void _renderRefresh(IRender render)
		{
			this.x = this._buildBarPath();
			if (this.t)
			{
				this.y = this._buildCapPath();
			}
			// Stroke width is taken from the render on each refresh.
			strokeWidth = render.strokeWidth.Value; 
		}

		private double _capAngle()
		{
			return 5;
		}

		/// <summary>
		/// _buildArc always receives a non-negative sweep. With start 1 and sweep 0.3, the plus arc
		/// runs from 1 over 0.3 and the minus arc from 0.7 over 0.3. With sweep -0.3, plus runs
		/// from 0.7 and minus from 1, both over 0.3.
		/// </summary>
		private IPath _buildBarPath() {
			IPath path;
			if (this.s)
			{
				if (this.sweep >= 0)
				{
					path = _PathBuilder._defaultPathBuilder._buildArc(0, 0, this.u, this.v, this.sweep);
				}
				else
				{
					path = _PathBuilder._defaultPathBuilder._buildArc(0, 0, this.u, this.v + this.sweep, -this.sweep);
				}
			}
			else
			{
				if (this.sweep < 0)
				{
					path = _PathBuilder._defaultPathBuilder._buildArc(0, 0, this.u, this.v, -this.sweep);
				}
				else
				{
					path = _PathBuilder._defaultPathBuilder._buildArc(0, 0, this.u, this.v - this.sweep, this.sweep);
				}
			}
			return path;
		}

		

		/// <summary>
		/// The cap sits at the far end angle, start plus sweep for plus and start minus sweep for
		/// minus. It is a straight radial segment of length _capAngle() centred on the circle, so
		/// radius 40 gives a line from 37.5 to 42.5.
		/// </summary>
		private IPath _buildCapPath()
		{
			if (!this.t)
			{
				return null;
			}
			double angle;
			if (this.s)
			{
				angle = this.v + this.sweep;
			}
			else
			{
				angle = this.v - this.sweep;
			}
			double innerRadius = this.u - this._capAngle() / 2;
			double outRadius = this.u + this._capAngle() / 2;

			var builder = _PathCommandBuilder._defaultPathCommandBuilder;
			List<IPathCommand> cmds = new List<IPathCommand>();
			IPoint pOuterBegin = new _Point(GrapeCity.DataVisualization.TypeScript.Math.cos(angle) * outRadius, GrapeCity.DataVisualization.TypeScript.Math.sin(angle) * outRadius);
			IPoint pInnerBegin = new _Point(GrapeCity.DataVisualization.TypeScript.Math.cos(angle) * innerRadius, GrapeCity.DataVisualization.TypeScript.Math.sin(angle) * innerRadius);
			cmds.push(builder._buildMoveToPathCommand(pInnerBegin.x, pInnerBegin.y, false, 0, 0));
			cmds.push(builder._buildLineToPathCommand(pOuterBegin.x, pOuterBegin.y, false, 0, 0));
			return _PathBuilder._defaultPathBuilder._buildPath(cmds);
		}

		public override void _draw(IRender render)
		{
			if (this.x != null)
			{
				render.drawPath(this.x, PathFillType.NonZero, LineCap.Flat, LineJoin.Miter, null, null);
			}

			if (this.t)
			{
				render.drawPath(this.y, PathFillType.NonZero, LineCap.Flat, LineJoin.Miter, null, null);
			}
		}
		/// <summary>
		/// Hit testing checks the stroked outline, not a filled area.
		/// </summary>
		public override bool _contain(IPoint p) { return _containStroke(p); }

		private readonly bool s;
		private readonly bool t;
		private double u; private double v; private double w; private IPath x; private IPath y;
	}
}
