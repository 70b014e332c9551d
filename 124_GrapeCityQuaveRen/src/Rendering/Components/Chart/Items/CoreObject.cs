using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	#region CoreObject
	/// <summary>
	/// Summary description for CoreObject.
	/// </summary>
	internal abstract class CoreObject
	{
		public CoreObject() {}
	}
	#endregion

	#region ControlDrawCallback
	/// <summary>
	/// This class is a base for classes that need mouse and draw support
	/// It provides controlMouseHandler field or property and defines
	/// DrawingAdapter property
	/// </summary>
	internal abstract class ControlDrawCallback : CoreObject
	{
		protected AntiAliasMode aaMode  = new AntiAliasMode();
		public AntiAliasMode AAMode
		{
			get { return aaMode; }
			set { aaMode = value; }
		}
		public ControlDrawCallback() 
		{}
	}
	#endregion
	
	#region ControlDrawAndMouseCallback
	/// <summary>
	/// This class is a base for classes that need mouse and draw support
	/// It provides controlMouseHandler field or property and defines
	/// DrawingAdapter property
	/// </summary>
	internal abstract class ControlDrawAndMouseCallback : ControlDrawCallback
	{
		private IMouseHandler	controlMouseHandler;
		public IMouseHandler ControlMouseHandler
		{
			get { return controlMouseHandler; }
			set { controlMouseHandler = value; }
		}
		public ControlDrawAndMouseCallback() 
		{
		}
	}
	#endregion

	#region Drawable 
	/// <summary>
	/// Represent items that are drawn on a ChartControl
	/// </summary>
	internal abstract class Drawable : ControlDrawAndMouseCallback
	{
		/// <summary>
		/// Determines whether the element should be drawed
		/// </summary>
		public bool Visible = true;

		/// <summary>
		/// Prepares element for the drawing. 
		/// In a second stage of chart measuring and drawing processes 
		/// the methods calls in the chart contents elements.
		/// </summary>
		/// <param name="device">Device used to calc texts size (and so bounds) of the element</param>
		public abstract void Prepare(MeasuringDevice device); 
		
		/// <summary>
		/// Draw the element on the device with specified bound
		/// </summary>
		/// <param name="device">DrawDevice for drawing</param>
		public abstract void Draw(DrawingDevice device, IMeasurementsContext measurementsContext);

		/// <summary>
		/// Empty until SetBoundRect is called, so drawing before layout uses a zero-size rectangle.
		/// </summary>
		private RectangleF boundRect = new RectangleF(0,0,0,0);

		public virtual void SetBoundRect(MeasuringDevice device, System.Drawing.RectangleF rect)
		{
			boundRect = rect;
		}
		public RectangleF BoundRect
		{
			get { return boundRect; }
		}
	}
	#endregion

	#region ChartObject
	/// <summary>
	/// Represents chart objects that have font
	/// </summary>
	internal abstract class ChartObject: Drawable
	{
		private TextStyle font;
		/// <summary>
		/// Every chart object starts with a default text style and is never without a font unless
		/// null is assigned later.
		/// </summary>
		public ChartObject() 
		{
			this.Font = new TextStyle();
		}
		#region Properties
		/// <summary>
		/// A font used to draw text of the item
		/// </summary>
		public TextStyle Font
		{
			get{ return font; }
			set{ font = value; }
		}
		#endregion
	}

	#endregion

	#region ObjectsCollection
	/// <summary>
	/// Summary description for ObjectCollection.
	/// </summary>
	internal sealed class ObjectsCollection : System.Collections.CollectionBase
	{
		public int Add( ChartObject anObject )
		{
			return List.Add( anObject );
		}
		
		public void Remove( ChartObject anObject )
		{
			List.Remove( anObject );
		}

		public ChartObject this[ int index ] 
		{
			get { return (ChartObject)List[index]; }
		}
		public int IndexOf( ChartObject value )
		{
			return List.IndexOf( value );
		}
	}
	#endregion
}
