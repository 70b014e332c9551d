/*
 * Describes a custom legend entry with text, marker style, line, backdrop, border and marker;
 * Legend wraps each one in a LegendItem2.
 */
#region Using Directives

using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class LegendEntry : ICloneable
	{
		// Properties

		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		public StdLegendMarkers MarkerStyle
		{
			get
			{
				return this.markerStyle;
			}
			set
			{
				this.markerStyle = value;
			}
		}

		public GrapeCity.QuaveRen.Chart.Graphics.Line Line
		{
			get
			{
				return this.line;
			}
			set
			{
				this.line = value;
			}
		}

		public BackdropElement Backdrop
		{
			get
			{
				return this.backdrop;
			}
			set
			{
				this.backdrop = value;
			}
		}

		public BorderElement Border
		{
			get
			{
				return this.border;
			}
			set
			{
				this.border = value;
			}
		}

		public DataPointMarker Marker
		{
			get
			{
				return this.marker;
			}
			set
			{
				this.marker = value;
			}
		}

		// Methods

		public object Clone()
		{
			// MemberwiseClone is shallow: the clone shares the same Line, Backdrop, Border and
			// Marker objects, so changing one of them affects both copies.
			return this.MemberwiseClone();
		}

		// Fields

		private string text = string.Empty;
		private StdLegendMarkers markerStyle;
		private GrapeCity.QuaveRen.Chart.Graphics.Line line;
		private BackdropElement backdrop;
		private BorderElement border;
		private DataPointMarker marker;
	}
}
