/*
 * Adds an optional mouse handler slot to ModifiableObject; this class only stores the handler and
 * returns it.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class HandlerHost : ModifiableObject
	{
		// Properties

		public GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler MouseHandler
		{
			get
			{
				return this.mouseHandler;
			}
			set
			{
				this.mouseHandler = value;
			}
		}

		// Fields

		private GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler mouseHandler;
	}
}
