/*
 * Maps a parameter t to a value between two fixed endpoints p1 and p2 by passing all three to
 * _CurveLerp._linear.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/** @internal */
	public class _LinearCurveLerp : ICurveLerp
	{
	    private double _p1;
	    /** @internal */
	    public double p1
	    {
	        get => this._p1;
		    private set => this._p1 = value;
	    }
	    private double _p2;
	    /** @internal */
	    public double p2
	    {
	        get => this._p2;
		    private set => this._p2 = value;
	    }


		/** @internal */
		public _LinearCurveLerp(double p1, double p2)
		{
		    this.p1 = p1;
			this.p2 = p2;
		}

		/** @internal */
		public double _lerp(double t)
		{
			return _CurveLerp._linear(this.p1, this.p2, t);
		}
	}
}
