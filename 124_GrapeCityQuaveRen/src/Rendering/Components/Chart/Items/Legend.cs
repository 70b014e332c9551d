/*
 * CustomLegendItem gathers the text, StdLegendMarkers style, line, backdrop, border and marker of
 * one custom item. CustomLegendItemCollection keeps such items as a typed list over
 * CollectionBase, where Item casts by position and IndexOf returns -1 for an item not held.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using Gr = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	#region CustomLegendItem
	/// <summary>
	/// Summary description for CustonLegendItem.
	/// </summary>
	internal class CustomLegendItem : ICloneable
	{
		private string				text = String.Empty;
		private StdLegendMarkers	style;
		private Graphics.Line		line;
		private Backdrop			backdrop;
		private Border				border;
		private Marker				marker;

		public string Text
		{
			get { return text; }
			set { text = value; }
		}
		public StdLegendMarkers Style
		{
			get { return style; }
			set { style = value; }
		}
		public Gr.Line Line
		{
			get { return line; }
			set { line = value; }
		}
		public Backdrop Backdrop
		{
			get { return backdrop; }
			set { backdrop = value; }
		}
		public Border Border
		{
			get { return border; }
			set { border = value; }
		}
		public Marker Marker
		{
			get { return marker; }
			set { marker = value; }
		}

		/// <summary>
		/// MemberwiseClone copies fields only, so a clone points to the same Backdrop and Border
		/// objects, and changing one of them through either item shows in both.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
	#endregion

	#region CustomLegendItemCollection
	internal class CustomLegendItemCollection : CollectionBase
	{
		public int Add( CustomLegendItem anObject )
		{
			return List.Add( anObject );
		}
		
		public void Remove( CustomLegendItem anObject )
		{
			List.Remove( anObject );
		}

		public CustomLegendItem Item( int index ) 
		{
			return (CustomLegendItem)List[index];
		}

		public int IndexOf( CustomLegendItem value )
		{
			return List.IndexOf( value );
		}
	}
	#endregion
}
