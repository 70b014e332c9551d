/*
 * Stores one anchor of an annotation. Point can be reassigned, while X and Y read the position
 * passed to the constructor and keep returning it after Point changes.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class AnchorPoint
	{
		#region Fields
		private bool isVisible;
		private System.Drawing.PointF origin;
		private System.Drawing.PointF point;
		#endregion
		#region Properties
		public System.Drawing.PointF Point
		{
			get
			{
				return point;
			}
			set
			{
				point = value;
			}
		}

		public float X
		{
			get
			{
				return origin.X;
			}
		}

		public float Y
		{
			get
			{
				return origin.Y;
			}
		}

		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				isVisible = value;
			}
		}
		#endregion
		#region Constructors
		public AnchorPoint(float x, float y)
			: this( new System.Drawing.PointF(x, y) )
		{
		}

		public AnchorPoint(System.Drawing.PointF value)
		{
			// Both fields start at the same position, and only point has a setter.
			point = origin = value;
		}
		#endregion
	}
}
