#region Using directives
using System;
using System.Drawing.Drawing2D;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics.Style;
using LayoutManager;
using MessageRes = GrapeCity.QuaveRen.SectionDesigner.Properties.Resources;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Represents a custom legend item        
	/// </summary>
	internal class CustomLegendItem : ICloneable
	{
		private string text = String.Empty;
		private StdLegendMarkers style;
		private Line line;
		private Backdrop backdrop;
		private Border border;
		private Marker marker;
		
		/// <summary>Text</summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>Legend style</summary>
		public StdLegendMarkers Style
		{
			get { return style; }
			set { style = value; }
		}

		/// <summary>Legend line</summary>
		public Line Line
		{
			get { return line; }
			set { line = value; }
		}

		/// <summary>Legend backdrop</summary>
		public Backdrop Backdrop
		{
			get { return backdrop; }
			set { backdrop = value; }
		}
		
		/// <summary>Legend border</summary>
		public Border Border
		{
			get { return border; }
			set { border = value; }
		}

		/// <summary>Legend marker</summary>
		public Marker Marker
		{
			get { return marker; }
			set { marker = value; }
		}
		
		/// <summary>Default constructor</summary>
		public CustomLegendItem()
		{
		}
		
		#region ICloneable Members

		public object Clone()
		{
			// Shallow copy: the clone shares its Line, Backdrop, Border and Marker objects with
			// the original.
			return this.MemberwiseClone();
		}
		
		#endregion
	}


	/// <summary>Custom legend item collection</summary>
	internal class CustomLegendItemCollection : CollectionBase
	{
		/// <summary>Add a legend item</summary>
		/// <param name="anObject"></param>
		/// <returns></returns>
		public int Add(CustomLegendItem anObject)
		{
			return List.Add( anObject );
		}

		/// <summary>Removes a legend item</summary>
		/// <param name="anObject"></param>
		public void Remove(CustomLegendItem anObject)
		{
			List.Remove(anObject);
		}

		/// <summary>Item indexer</summary>
		/// <param name="index">Item index</param>
		/// <returns></returns>
		public CustomLegendItem Item(int index)
		{
			return (CustomLegendItem)List[index];
		}

		/// <summary>Item index</summary>
		/// <param name="value">Legend item in question</param>
		/// <returns></returns>
		public int IndexOf(CustomLegendItem value)
		{
			return List.IndexOf( value );
		}
	}

}
