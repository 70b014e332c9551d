/*
 * A chart region that keeps a reference to the Engine it was created with and otherwise relies on
 * Region's own preparation.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	internal class Chart : Region
	{
		#region engine
		Engine engine;
		/// <summary>
		/// Gets Engine.
		/// </summary>
		public Engine Engine
		{
			get
			{
				return engine;
			}

		}
		#endregion

		public Chart(Engine engine)
		{
			this.engine = engine;
		}

		#region Drawable Overrides

		public override void Prepare(Device device)
		{
			base.Prepare(device);
		}
		

		#endregion

	}
}
