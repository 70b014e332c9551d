namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;




	// Summary:
	//     Represents a shape that is an area of an angle to be added to another shape in
	//     drawing.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal abstract class Stem
	{
		// Fields
		private Point _hotSpot;
		private Rectangle _mainShapeBounds;
		/// <summary>
		/// The connected extent sets the stem base width at the point where the stem meets the main
		/// shape.
		/// </summary>
		private int _connecedExtent;
		private int _connectedIndent;

		// Methods
		// Get a new graphics path created from the specified graphics path with this stem.
		// <param name="mainShape">
		// Specife a GraphicsPath object to hold another stem.
		// </param>
		// <returns>
		// A graphics path created.
		// </returns>
		public abstract GraphicsPath AddStem(GraphicsPath mainShape);
		public abstract Region AddStem(Region mainShapeRegion);


		// Summary:
		//     Assigns or retrieves the amount by which the end shape of this section is connected
		//     with another shape in drawing.
		//
		// Returns:
		//     An int value indicates the connected extent.
		public virtual int ConnectedExtent
		{
			get { return _connecedExtent; }
			set { _connecedExtent = value; }
		}

		// Summary:
		//     Assigns or retrieves the amount by which this shape is connected with another
		//     shape.
		//
		// Returns:
		//     An int value indicates the connected indent.
		public virtual int ConnectedIndent
		{
			get { return _connectedIndent; }
			set { _connectedIndent = value; }
		}

		//
		// Assigns or retrieves the hot spot of this stem.
		//
		// <returns> A point value indicates the hot spot of this stem. </returns>
		public virtual Point EndSpot
		{
			get { return _hotSpot; }
			set { _hotSpot = value; }
		}

		//
		// Assigns or retrieves the shape of the bounding rectangle of the other shape.
		//
		// <returns> A rectangle value indicates the shape of the bounding rectangle of the other shape. </returns>
		public virtual Rectangle MainShapeBounds
		{
			get { return _mainShapeBounds; }
			set { _mainShapeBounds = value; }
		}
	}
}
