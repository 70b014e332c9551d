/*
 * Wraps a single chart data point and forwards every property and the ClearFormats and Delete
 * calls to the implementation point it holds. Border and Interior build a new wrapper around the
 * implementation's object on each read, so two reads do not return the same object. Marker colours
 * can be set as a Color or as a colour index; this class forwards each of the four properties on
 * its own and keeps no link between a colour and its index.
 */
using System.Drawing;

namespace GrapeCity.SharpCells
{
	internal class Point
	{
		private GrapeCity.SharpCells.Implementation.Charts.Point impl;

		internal Point(GrapeCity.SharpCells.Implementation.Charts.Point impl)
		{
			this.impl = impl;
		}

		public Border Border
		{
			get { return new Border(impl.Border); }
		}

		public long Explosion
		{
			get { return impl.Explosion; }
			set { impl.Explosion = value; }
		}
 		
		public Interior Interior
		{
			get { return new Interior(impl.Interior); }
		}
 
		public bool InvertIfNegative
		{
			get { return impl.InvertIfNegative; }
			set { impl.InvertIfNegative = value; }
		}

		public Color MarkerBackgroundColor
		{
			get { return impl.MarkerBackgroundColor; }
			set { impl.MarkerBackgroundColor = value; }
		}
 		
		public int MarkerBackgroundColorIndex
		{
			get { return impl.MarkerBackgroundColorIndex; }
			set { impl.MarkerBackgroundColorIndex = value; }
		}

		public Color MarkerForegroundColor
		{
			get { return impl.MarkerForegroundColor; }
			set { impl.MarkerForegroundColor = value; }
		}
 		
		public int MarkerForegroundColorIndex
		{
			get { return impl.MarkerForegroundColorIndex; }
			set { impl.MarkerForegroundColorIndex = value; }
		}

		public long MarkerSize
		{
			get { return impl.MarkerSize; }
			set { impl.MarkerSize = value; }
		}

		public Common.MarkerStyle MarkerStyle
		{
			get { return impl.MarkerStyle; }
			set { impl.MarkerStyle = value; }
		}
 		
		public bool Shadow
		{
			get { return impl.Shadow; }
			set { impl.Shadow = value; }
		}

		public void ClearFormats()
		{
			impl.ClearFormats();
		}		
		
		public void Delete()
		{
			impl.Delete();
		}
	}
}
