/*
 * Turns a series of points into a step line drawn around a radial center. The constructor stores
 * the center and then builds a short polyline for each pair of consecutive points. Each polyline's
 * corner points keep either the radius or the angle of one endpoint, so the steps follow rays and
 * circles about the center rather than the x and y axes. Each pair's points go into
 * _segmentXs/_segmentYs as one segment. The same points are appended to _finalXs/_finalYs as one
 * continuous path, with each later segment's repeated start dropped.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;
using System.Linq;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialStepLine : _StepLine
	{
		/// <summary>
		/// Center about which radii and angles are measured, in the same coordinate space as the
		/// point lists; this field and _radialCenterY are read only through BuildSegments.
		/// </summary>
		private readonly double _radialCenterX;

		private readonly double _radialCenterY;

		public _RadialStepLine(List<double> originXs, List<double> originYs, string type, bool swapAxes, double radialCenterX, double radialCenterY) : base(originXs, originYs, type, swapAxes)
		{
			this._radialCenterX = radialCenterX;
			this._radialCenterY = radialCenterY;
			// Runs after both center fields are assigned, because every corner computation reads
			// them.
			this.BuildSegments();
		}

		/// <summary>
		/// Overridden with no body; the constructor does the building instead.
		/// </summary>
		protected override void _init()
		{
		}

		private void BuildSegments()
		{
			// Only as many points as the shorter list holds are paired; extra entries in the
			// longer list get no segment.
			double count = System.Math.Min(this._originalXs.Count, this._originalYs.Count);
			// With zero or one point there is no pair to step between, so the original lists
			// become the only segment and also the final path, as the same list objects rather
			// than copies.
			if (count < 2)
			{
				this._segmentXs.push(new List<double>[] { this._originalXs });
				this._segmentYs.push(new List<double>[] { this._originalYs });
				this._finalXs = this._originalXs;
				this._finalYs = this._originalYs;
				return;
			}
			// The corner takes the next point's radius and the current point's angle, so the path
			// first runs along the current point's ray, in or out, to the next radius. The same
			// geometry serves unswapped step-before and swapped step-after.
			if (!this._swapAxes && this._stepLineType == "step-before" || this._swapAxes && this._stepLineType == "step-after")
			{
				for (int i = 0; i < count - 1; i++)
				{
					double radius = this.GetRadius(this._originalXs[i + 1], this._originalYs[i + 1], this._radialCenterX, this._radialCenterY);
					double angle = this.NormalizeAngle(this.GetAngle(this._originalXs[i], this._originalYs[i], this._radialCenterX, this._radialCenterY), Math.PI);
					double cornerX = this.GetX(radius, angle, this._radialCenterX, this._radialCenterY);
					double cornerY = this.GetY(radius, angle, this._radialCenterX, this._radialCenterY);
					List<double> xs = new List<double>();
					List<double> ys = new List<double>();
					xs.push(this._originalXs[i]);
					xs.push(cornerX);
					xs.push(this._originalXs[i + 1]);
					ys.push(this._originalYs[i]);
					ys.push(cornerY);
					ys.push(this._originalYs[i + 1]);
					this._segmentXs.push(new List<double>[] { xs });
					this._segmentYs.push(new List<double>[] { ys });
					// The first segment contributes all its points; later ones drop their start,
					// which equals the previous segment's end, so three input points give 3 + 2 =
					// 5 path points.
					if (i == 0)
					{
						this._finalXs.push(xs.toArray<double>());
						this._finalYs.push(ys.toArray<double>());
					}
					else
					{
						this._finalXs.push(xs.slice(1).toArray<double>());
						this._finalYs.push(ys.slice(1).toArray<double>());
					}
				}
			}
			else if (!this._swapAxes && this._stepLineType == "step-after" || this._swapAxes && this._stepLineType == "step-before")
			{
				for (int j = 0; j < count - 1; j++)
				{
					double radius = this.GetRadius(this._originalXs[j], this._originalYs[j], this._radialCenterX, this._radialCenterY);
					double angle = this.NormalizeAngle(this.GetAngle(this._originalXs[j + 1], this._originalYs[j + 1], this._radialCenterX, this._radialCenterY), Math.PI);
					double cornerX = this.GetX(radius, angle, this._radialCenterX, this._radialCenterY);
					double cornerY = this.GetY(radius, angle, this._radialCenterX, this._radialCenterY);
					List<double> xs = new List<double>();
					List<double> ys = new List<double>();
					xs.push(this._originalXs[j]);
					xs.push(cornerX);
					xs.push(this._originalXs[j + 1]);
					ys.push(this._originalYs[j]);
					ys.push(cornerY);
					ys.push(this._originalYs[j + 1]);
					this._segmentXs.push(new List<double>[] { xs });
					this._segmentYs.push(new List<double>[] { ys });
					if (j == 0)
					{
						this._finalXs.push(xs.toArray<double>());
						this._finalYs.push(ys.toArray<double>());
					}
					else
					{
						this._finalXs.push(xs.slice(1).toArray<double>());
						this._finalYs.push(ys.slice(1).toArray<double>());
					}
				}
			}
			else if (this._swapAxes && this._stepLineType == "step-center")
			{
				for (int k = 0; k < count - 1; k++)
				{
					double startRadius = this.GetRadius(this._originalXs[k], this._originalYs[k], this._radialCenterX, this._radialCenterY);
					double startAngle = this.NormalizeAngle(this.GetAngle(this._originalXs[k], this._originalYs[k], this._radialCenterX, this._radialCenterY), Math.PI);
					double endRadius = this.GetRadius(this._originalXs[k + 1], this._originalYs[k + 1], this._radialCenterX, this._radialCenterY);
					double endAngle = this.NormalizeAngle(this.GetAngle(this._originalXs[k + 1], this._originalYs[k + 1], this._radialCenterX, this._radialCenterY), Math.PI);
					// The difference is normalized to [0, 2π), so the middle is always found by
					// sweeping toward increasing angle. For example, start 350° and end 10° give a
					// difference of 20° and a middle of 360°, which cos and sin treat as 0°. The
					// sum itself is not renormalized.
					double middleAngle = startAngle + this.NormalizeAngle(endAngle - startAngle, Math.PI) / 2;
					double firstCornerX = this.GetX(startRadius, middleAngle, this._radialCenterX, this._radialCenterY);
					double firstCornerY = this.GetY(startRadius, middleAngle, this._radialCenterX, this._radialCenterY);
					double secondCornerX = this.GetX(endRadius, middleAngle, this._radialCenterX, this._radialCenterY);
					double secondCornerY = this.GetY(endRadius, middleAngle, this._radialCenterX, this._radialCenterY);
					List<double> xs = new List<double>();
					List<double> ys = new List<double>();
					xs.push(this._originalXs[k]);
					xs.push(firstCornerX);
					xs.push(secondCornerX);
					xs.push(this._originalXs[k + 1]);
					ys.push(this._originalYs[k]);
					ys.push(firstCornerY);
					ys.push(secondCornerY);
					ys.push(this._originalYs[k + 1]);
					this._segmentXs.push(new List<double>[] { xs });
					this._segmentYs.push(new List<double>[] { ys });
					if (k == 0)
					{
						this._finalXs.push(xs.toArray<double>());
						this._finalYs.push(ys.toArray<double>());
					}
					else
					{
						this._finalXs.push(xs.slice(1).toArray<double>());
						this._finalYs.push(ys.slice(1).toArray<double>());
					}
				}
			}
			else if (!this._swapAxes && this._stepLineType == "step-center")
			{
				for (int l = 0; l < count - 1; l++)
				{
					double startRadius = this.GetRadius(this._originalXs[l], this._originalYs[l], this._radialCenterX, this._radialCenterY);
					double startAngle = this.NormalizeAngle(this.GetAngle(this._originalXs[l], this._originalYs[l], this._radialCenterX, this._radialCenterY), Math.PI);
					double endRadius = this.GetRadius(this._originalXs[l + 1], this._originalYs[l + 1], this._radialCenterX, this._radialCenterY);
					double endAngle = this.NormalizeAngle(this.GetAngle(this._originalXs[l + 1], this._originalYs[l + 1], this._radialCenterX, this._radialCenterY), Math.PI);
					// Midpoint of the two radii, e.g. radii 2 and 6 give 4.
					double middleRadius = startRadius + (endRadius - startRadius) / 2;
					double firstCornerX = this.GetX(middleRadius, startAngle, this._radialCenterX, this._radialCenterY);
					double firstCornerY = this.GetY(middleRadius, startAngle, this._radialCenterX, this._radialCenterY);
					double secondCornerX = this.GetX(middleRadius, endAngle, this._radialCenterX, this._radialCenterY);
					double secondCornerY = this.GetY(middleRadius, endAngle, this._radialCenterX, this._radialCenterY);
					List<double> xs = new List<double>();
					List<double> ys = new List<double>();
					xs.push(this._originalXs[l]);
					xs.push(firstCornerX);
					xs.push(secondCornerX);
					xs.push(this._originalXs[l + 1]);
					ys.push(this._originalYs[l]);
					ys.push(firstCornerY);
					ys.push(secondCornerY);
					ys.push(this._originalYs[l + 1]);
					this._segmentXs.push(new List<double>[] { xs });
					this._segmentYs.push(new List<double>[] { ys });
					if (l == 0)
					{
						this._finalXs.push(xs.toArray<double>());
						this._finalYs.push(ys.toArray<double>());
					}
					else
					{
						this._finalXs.push(xs.slice(1).toArray<double>());
						this._finalYs.push(ys.slice(1).toArray<double>());
					}
				}
			}
		}

		/// <summary>
		/// Euclidean distance from the center.
		/// </summary>
		private double GetRadius(double x, double y, double centerX, double centerY)
		{
			return Math.sqrt(Math.pow(x - centerX, 2) + Math.pow(y - centerY, 2));
		}

		private double GetAngle(double x, double y, double centerX, double centerY)
		{
			double deltaX = x - centerX;
			double deltaY = y - centerY;
			// A point on the center has no direction, so it gets angle 0 instead of the NaN that
			// atan(0/0) would give.
			if (deltaX == 0 && deltaY == 0)
			{
				return 0;
			}
			// atan only covers (-π/2, π/2), so the branches below shift by quadrant: negative
			// deltaX adds π and positive deltaX with negative deltaY adds 2π, giving [0, 2π). With
			// deltaX 0 and deltaY negative, neither branch runs and the result is -π/2, which
			// NormalizeAngle at the call sites turns into 3π/2.
			double angle = Math.atan(deltaY / deltaX);
			if (deltaX < 0)
			{
				angle += Math.PI;
			}
			else if (deltaX > 0 && deltaY < 0)
			{
				angle += Math.PI * 2;
			}
			return angle;
		}

		/// <summary>
		/// Inverse of GetRadius and GetAngle for the x coordinate.
		/// </summary>
		private double GetX(double radius, double angle, double centerX, double centerY)
		{
			return centerX + radius * Math.cos(angle);
		}

		/// <summary>
		/// Inverse of GetRadius and GetAngle for the y coordinate.
		/// </summary>
		private double GetY(double radius, double angle, double centerX, double centerY)
		{
			return centerY + radius * Math.sin(angle);
		}

		private double NormalizeAngle(double angle, double center)
		{
			double fullCircle = 2 * Math.PI;
			// Shifts the angle by whole turns into [center − π, center + π). Every caller passes
			// π, giving [0, 2π); for example, −π/2 has floor(−1/4) = −1 and becomes 3π/2.
			return angle - fullCircle * Math.floor((angle + Math.PI - center) / fullCircle);
		}
	}
}
