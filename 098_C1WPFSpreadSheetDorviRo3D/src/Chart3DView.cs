using System;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// Represents 3D chart area.
	/// </summary>
	public class Chart3DView : Control
	{
		/// <summary>
		/// Set from the template's "canvas" part. Listeners are told only when the reference
		/// actually changes.
		/// </summary>
		Canvas _canvas;

		internal Canvas Canvas
		{
			get
			{
				return _canvas;
			}
			set
			{
				if (_canvas != value)
				{
					_canvas = value;
					if (CanvasChanged != null)
						CanvasChanged(this, EventArgs.Empty);
				}
			}
		}

		internal event EventHandler CanvasChanged;

		internal bool dirty;

		/// <summary>
		/// Creates new instance of <see cref="Chart3DView"/> object.
		/// </summary>
		public Chart3DView()
		{
			// The view starts dirty and becomes dirty again on every size change, so a layout is
			// needed after resizing.
			dirty = true;
			this.DefaultStyleKey = typeof(Chart3DView);
			SizeChanged += (s, e) => dirty = true;
		}

		/// <summary>
		/// Builds the visual tree for the <see cref="T:C1.WPF.SpreadSheet.DorviRo3D.Chart3DView"/> control 
		/// when a new template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			Canvas = GetTemplateChild("canvas") as Canvas;
		}
	}

}
