#region Using directives
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Extensions;

using System.Drawing;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>Abstract class - base for all chart drawing element classes</summary>
	internal abstract class ChartObject : Drawable
	{
		/// <summary>default c-tor</summary>
		protected ChartObject()
		{
			// Every chart object starts with its own default font, so Font is not null unless it
			// is set to null.
			Font = new ChartFont();
		}

		private ChartFont font;
		/// <summary>Gets or sets text and object color/orientation properties </summary>
		public ChartFont Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}
	}
}
