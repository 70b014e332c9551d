/*
 * Holds the rotation, scale and skew values of a 2D transform and supports the reset, copy, blend,
 * compare and clone steps used on transform info. init returns the values to identity (scale 1,
 * rotation and skew 0), and assign and lerp read another IMatrixTransformInfo through its getters.
 * clone builds on assign.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _MatrixTransformInfo : IMatrixTransformInfo
	{
		private double rotation;
		private double skewX;
		private double skewY;
		/// <summary>
		/// Scales start at 1 so a newly built instance already matches the identity state that init
		/// sets.
		/// </summary>
		private double scaleX = 1;
		private double scaleY = 1;

		public _MatrixTransformInfo() { }

	
		#region ITransformInfo members
		public virtual void init()
		{
		#region smart
			this.rotation = 0;
			this.scaleX = 1;
			this.scaleY = 1;
			this.skewX = 0;
			this.skewY = 0;
			
		#endregion smart
		}

		public virtual void assign(ITransformInfo info)
		{
		#region smart
			var i = info as IMatrixTransformInfo;
			this.rotation = i._getRotation();
			this.scaleX = i._getScaleX();
			this.scaleY = i._getScaleY();
			this.skewX = i._getSkewX();
			this.skewY = i._getSkewY();
			
		#endregion smart
		}

		/// <summary>
		/// Each of the five values is blended on its own through Dou.Lerp with the same t, and the
		/// result replaces this instance's values.
		/// </summary>
		public virtual void lerp(ITransformInfo start, ITransformInfo end, double t)
		{
		#region smart
			var s = start as IMatrixTransformInfo;
			var e = end as IMatrixTransformInfo;
			this.rotation = Dou.Lerp(s._getRotation(), e._getRotation(), t);
			this.scaleX = Dou.Lerp(s._getScaleX(), e._getScaleX(), t);
			this.scaleY = Dou.Lerp(s._getScaleY(), e._getScaleY(), t);
			this.skewX = Dou.Lerp(s._getSkewX(), e._getSkewX(), t);
			this.skewY = Dou.Lerp(s._getSkewY(), e._getSkewY(), t);
			
		#endregion smart
		}

		/// <summary>
		/// Values are compared with exact != and no tolerance, so tiny rounding differences count
		/// as unequal. Any other kind of transform info gives false.
		/// </summary>
		public virtual bool equalsWith(ITransformInfo other)
		{
		#region smart
			if (other is IMatrixTransformInfo)
			{
				var o = other as IMatrixTransformInfo;
				if (this.rotation != o._getRotation()) return false;
				if (this.scaleX != o._getScaleX()) return false;
				if (this.scaleY != o._getScaleY()) return false;
				if (this.skewX != o._getSkewX()) return false;
				if (this.skewY != o._getSkewY()) return false;
				
				return true;
			}

			return false;
		#endregion smart
		}
		#endregion

		public double _getRotation()
		{
			return this.rotation;
		}

		public void _setRotation(double value)
		{
			this.rotation = value;
		}

		public double _getScaleX()
		{
			return this.scaleX;
		}

		public void _setScaleX(double value)
		{
			this.scaleX = value;
		}

		public double _getScaleY()
		{
			return this.scaleY;
		}

		public void _setScaleY(double value)
		{
			this.scaleY = value;
		}

		public double _getSkewX()
		{
			return this.skewX;
		}

		public double _getSkewY()
		{
			return this.skewY;
		}

		/// <summary>
		/// The copy is always a plain _MatrixTransformInfo, even when called on a subclass.
		/// </summary>
		public virtual ITransformInfo clone()
		{
			var copy = new _MatrixTransformInfo();
			copy.assign(this);
			return copy;
		}
	}
}
