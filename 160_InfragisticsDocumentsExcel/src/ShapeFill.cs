namespace Infragistics.Documents.Excel
{
	using System;
	using System.Drawing;
	using System.Text;
	using Infragistics.Documents.Core;
	using Infragistics.Documents.Excel.Serialization.BIFF8;
	using Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords;

	/// <summary>
	/// Represents the fill of a shape's interior.
	/// </summary>
	public abstract class ShapeFill
	{
		/// <summary>Invokes the method of the visitor for the kind of fill.</summary>
		internal abstract TResult Accept<TArg, TResult>(IShapeFillVisitor<TArg, TResult> visitor, TArg argument);

		/// <summary>Appends the fill entries to shape.DrawingProperties1 for the 97-2003 format.</summary>
		internal abstract void PopulateDrawingProperties2003(WorksheetShape shape);
	}

	/// <summary>Calls back for each kind of <see cref="ShapeFill"/>.</summary>
	internal interface IShapeFillVisitor<TArg, TResult>
	{
		TResult VisitImage(ShapeFillImage fill, TArg argument);

		TResult VisitNoFill(ShapeFillNoFill fill, TArg argument);

		TResult VisitSolid(ShapeFillSolid fill, TArg argument);
	}

	/// <summary>The fill of a shape with no fill: its interior shows what is behind it.</summary>
	internal sealed class ShapeFillNoFill : ShapeFill
	{
		internal static readonly ShapeFillNoFill Instance = new ShapeFillNoFill();

		private ShapeFillNoFill()
		{
		}

		internal override TResult Accept<TArg, TResult>(IShapeFillVisitor<TArg, TResult> visitor, TArg argument)
		{
			return visitor.VisitNoFill(this, argument);
		}

		internal override void PopulateDrawingProperties2003(WorksheetShape shape)
		{
			// The "filled" flag (0x10) is used (0x100000) and clear.
			shape.DrawingProperties1.Add(new PropertyTableBase.PropertyValue(PropertyType.FillStyleBooleanProperties, 0x100000u));
		}
	}

	/// <summary>
	/// Represents a shape fill which has a solid color.
	/// </summary>
	public class ShapeFillSolid : ShapeFill
	{
		/// <summary>
		/// The shape fill color.
		/// </summary>
        /// <seealso cref="Color"/>
        /// <seealso cref="ColorInfo"/>
        private readonly WorkbookColorInfo _colorInfo;

		/// <summary>
		/// Initializes a new instance of <see cref="ShapeFillSolid"/>.
		/// </summary>
        public ShapeFillSolid()
		{
            // With no color given, the fill uses the automatic workbook color rather than a fixed
            // color.
            this._colorInfo = WorkbookColorInfo.Automatic;
		}

		/// <summary>
		/// Initializes a <see cref="ShapeFillSolid"/> instance with a specified color.
		/// </summary>
		/// <param name="color">The color.</param>
		public ShapeFillSolid( Color color )
		{
            this._colorInfo = new WorkbookColorInfo( color );
		}

        /// <summary>
        /// Initializes a <see cref="ShapeFillSolid"/> instance with a specified color info.
        /// </summary>
        /// <param name="colorInfo">Additional information for the color to use.</param>
        public ShapeFillSolid( WorkbookColorInfo colorInfo )
        {
            // The color info is stored as given and never reassigned, which keeps the fill
            // immutable.
            this._colorInfo = colorInfo;
        }

		/// <summary>
        /// Invokes the corresponding method on the visitor.
		/// </summary>
        /// <typeparam name="TArg">Type of the argument to pass to the visit method.</typeparam>
        /// <typeparam name="TResult">Type of the value to return from the visit method.</typeparam>
        /// <param name="visitor">The visitor to call back.</param>
        /// <param name="argument">The argument to pass to the visit method.</param>
        /// <returns>The return value that was returned from the visit method.</returns>
		internal override TResult Accept<TArg, TResult>(IShapeFillVisitor<TArg, TResult> visitor, TArg argument)
		{
			return visitor.VisitSolid(this, argument);
		}

        /// <summary>
        /// Writes properties to the specified <see cref="WorksheetShape"/>
        /// </summary>
        /// <param name="shape">The source shape containing the properties to write</param>
        internal override void PopulateDrawingProperties2003(WorksheetShape shape)
        {
            // Color and opacity entries are added first, then the fill boolean flags entry is
            // appended to the same property list.
            shape.PopulateColorProperties(this._colorInfo, PropertyType.FillStyleColor, PropertyType.FillStyleOpacity);

            // Same flags as the image fill (0x100000) plus 0x10.
            uint value = 0x100010u;

            shape.DrawingProperties1.Add(new PropertyTableBase.PropertyValue(PropertyType.FillStyleBooleanProperties, value));
        }

		/// <summary>
		/// Gets or sets the color used to fill the shape.
		/// </summary>
		[System.Obsolete("Color has been deprecated. Use ColorInfo instead. Additionally, ShapeFillSolid is now immutable, so setting the Color will cause an InvalidOperationException.", false)]
        [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
		public Color Color
		{
			// Resolves the color info with no workbook context (null) before converting it to a
			// System.Drawing color.
			get { return Utilities.ToNative( this._colorInfo.GetResolvedColor( null ) ); }
            set 
            {
                // Every set throws because the fill is immutable. The Obsolete attribute passes
                // false, so assigning compiles with only a warning and fails at run time.
                throw new System.InvalidOperationException( Utilities.GetString( "LE_InvalidOperationException_ShapeFillSolidIsImmutable" ) );
            }
		}

        /// <summary>
        /// Gets the additional information about the shape fill's color.
        /// </summary>
        public WorkbookColorInfo ColorInfo
        {
            get { return this._colorInfo; }
        }
	}

	/// <summary>
	/// Represents a shape fill which uses an image.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// An instance of this Shape fill is never directly exposed in the API.
	/// </para>
	/// </remarks>
	internal class ShapeFillImage : ShapeFill
	{
		#region Base Class Overrides

		/// <summary>
		/// Invokes the corresponding method on the visitor.
		/// </summary>
		/// <typeparam name="TArg">Type of the argument to pass to the visit method.</typeparam>
		/// <typeparam name="TResult">Type of the value to return from the visit method.</typeparam>
		/// <param name="visitor">The visitor to call back.</param>
		/// <param name="argument">The argument to pass to the visit method.</param>
		/// <returns>The return value that was returned from the visit method.</returns>
		internal override TResult Accept<TArg, TResult>(IShapeFillVisitor<TArg, TResult> visitor, TArg argument)
		{
			return visitor.VisitImage(this, argument);
		}

		/// <summary>
		/// Writes properties to the specified <see cref="WorksheetShape"/>
		/// </summary>
		/// <param name="shape">The source shape containing the properties to write</param>
		internal override void PopulateDrawingProperties2003( WorksheetShape shape )
		{
			// Only the fill boolean flags are written here. No color or opacity entries are added,
			// and the image is not written to this table.
			uint value = 0x100000u;

			PropertyTableBase.PropertyValue propTableProperty;
			propTableProperty = new PropertyTableBase.PropertyValue(PropertyType.FillStyleBooleanProperties, value);
			shape.DrawingProperties1.Add(propTableProperty);
		}

		#endregion //Base Class Overrides

		#region Image

		/// <summary>
		/// Held as given; the constructor does not check it for null.
		/// </summary>
		private ImageData _image;

		/// <summary>
		/// Initializes a new instance of <see cref="ShapeFillImage"/>
		/// </summary>
		/// <param name="image">Specifies the <see cref="Image"/> to set <see cref="Image"/> to.</param>
		public ShapeFillImage(ImageData image)
		{
			this._image = image;
		}

		/// <summary>
		/// Returns the Image associated with this fill info
		/// </summary>
		internal ImageData Image
		{
			get { return this._image; }
		}

		#endregion Image
	}
}
