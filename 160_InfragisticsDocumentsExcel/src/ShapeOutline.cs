namespace Infragistics.Documents.Excel
{
	using System;
	using System.Drawing;
	using Infragistics.Documents.Excel.Serialization.BIFF8;
	using Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords;

	/// <summary>
	/// Represents a shape outline.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// Do not directly instantiate instances of this class. Instead use the static methods exposed by this class to create instances of subclasses
	/// which represent the type of outline fill you want e.g. <see cref="FromColor"/>.
	/// </para>
	/// </remarks>
	public abstract class ShapeOutline
	{
		/// <summary>
        /// Invokes the corresponding method on the visitor.
		/// </summary>
        /// <typeparam name="TArg">Type of the argument to pass to the visit method.</typeparam>
        /// <typeparam name="TResult">Type of the value to return from the visit method.</typeparam>
        /// <param name="visitor">The visitor to call back.</param>
        /// <param name="argument">The argument to pass to the visit method.</param>
        /// <returns>The return value that was returned from the visit method.</returns>
        internal abstract TResult Accept<TArg, TResult>(IShapeOutlineVisitor<TArg, TResult> visitor, TArg argument);

		/// <summary>
		/// Each subclass appends its line entries to shape.DrawingProperties1 for the legacy binary
		/// drawing format.
		/// </summary>
		internal abstract void PopulateDrawingProperties2003( WorksheetShape shape );

		/// <summary>
		/// Returns a <see cref="ShapeOutline"/> that uses a solid color.
		/// </summary>
		/// <param name="solidColor">The solid color.</param>
		/// <returns>A new solid color outline line fill.</returns>
		public static ShapeOutline FromColor(Color solidColor)
		{
            // Same as FromColorInfo, except that the plain Color is first wrapped in a new
            // WorkbookColorInfo.
            return new ShapeOutlineSolid(solidColor);
		}

        /// <summary>
        /// Returns a <see cref="ShapeOutline"/> that uses a solid color.
        /// </summary>
        /// <param name="solidColorInfo">The solid color info.</param>
        /// <returns>A new solid color outline line fill.</returns>
        public static ShapeOutline FromColorInfo(WorkbookColorInfo solidColorInfo)
        {
            return new ShapeOutlineSolid(solidColorInfo);
        }

		#region Members

		#region GetDefaultLineStyleNoLineDrawDash

		/// <summary>
		/// Base line boolean flags shared by the no-outline and solid outlines. 0x80000 is always
		/// set, and connectors also get 0x100010. A connector yields 0x180010; any other shape
		/// yields 0x80000.
		/// </summary>
		internal static uint GetDefaultLineStyleNoLineDrawDash( WorksheetShape shape )
		{
            uint value = 0x80000u;
            if (shape.IsConnector)
                value |= 0x100010u;

			return value;
		}

		#endregion // GetDefaultLineStyleNoLineDrawDash

		#region HeadEndProperties

		/// <summary>
		/// Untyped; null until assigned.
		/// </summary>
		internal object HeadEndProperties
		{
			get;
			set;
		}

		#endregion // HeadEndProperties

		#region TailEndProperties

		internal object TailEndProperties
		{
			get;
			set;
		}

		#endregion // TailEndProperties

		#region WidthInternal

		/// <summary>
		/// Defaults to 0, and no range check is made on set.
		/// </summary>
		internal int WidthInternal
		{
			get;
			set;
		}

		#endregion // WidthInternal 

		#endregion // Members

	}


	/// <summary>Calls back for each kind of <see cref="ShapeOutline"/>.</summary>
	internal interface IShapeOutlineVisitor<TArg, TResult>
	{
		TResult VisitNoOutline(ShapeOutlineNoOutline outline, TArg argument);

		TResult VisitSolid(ShapeOutlineSolid outline, TArg argument);
	}

	/// <summary>
	/// The constructor is private, so the static Instance is the only object of this type.
	/// </summary>
	internal sealed class ShapeOutlineNoOutline : ShapeOutline
	{
		#region Constructor

		private ShapeOutlineNoOutline()
		{
		}

		#endregion // Constructor

		#region Base Class Overrides

		/// <summary>
		/// Invokes the corresponding method on the visitor.
		/// </summary>
		/// <typeparam name="TArg">Type of the argument to pass to the visit method.</typeparam>
		/// <typeparam name="TResult">Type of the value to return from the visit method.</typeparam>
		/// <param name="visitor">The visitor to call back.</param>
		/// <param name="argument">The argument to pass to the visit method.</param>
		/// <returns>The return value that was returned from the visit method.</returns>
		internal override TResult Accept<TArg, TResult>(IShapeOutlineVisitor<TArg, TResult> visitor, TArg argument)
		{
			return visitor.VisitNoOutline(this, argument);
		}

		internal override void PopulateDrawingProperties2003( WorksheetShape shape )
		{
			// Writes only the base flags. It adds neither the 0x8 used by the solid outline nor
			// any color entries.
			uint value = GetDefaultLineStyleNoLineDrawDash( shape );

			shape.DrawingProperties1.Add( new PropertyTableBase.PropertyValue( PropertyType.LineStyleBooleanProperties, value ) );
		}

		#endregion //Base Class Overrides

		#region Instance

		internal static readonly ShapeOutlineNoOutline Instance = new ShapeOutlineNoOutline();

		#endregion //Instance
	}

	/// <summary>
	/// Represents a shape outline with a solid color.
	/// </summary>
	public class ShapeOutlineSolid : ShapeOutline
	{
		private readonly WorkbookColorInfo _colorInfo;

		/// <summary>
		/// Initializes a new instance of <see cref="ShapeOutlineSolid"/>.
		/// </summary>
        public ShapeOutlineSolid()
		{
            // With no color given, the outline uses the automatic workbook color.
            this._colorInfo = WorkbookColorInfo.Automatic;
		}

        /// <summary>
        /// Initializes a new instance of <see cref="ShapeOutlineSolid"/>.
        /// </summary>
        /// <param name="color">The color to use for the solid.</param>
        public ShapeOutlineSolid(Color color)
        {
            this._colorInfo = new WorkbookColorInfo(color);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ShapeOutlineSolid"/>.
        /// </summary>
        /// <param name="colorInfo">Additional information about the workbook color info to be used in the solid color.</param>
        public ShapeOutlineSolid(WorkbookColorInfo colorInfo)
        {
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
		internal override TResult Accept<TArg, TResult>( IShapeOutlineVisitor<TArg, TResult> visitor, TArg argument )
		{
			return visitor.VisitSolid(this, argument);
		}

		internal override void PopulateDrawingProperties2003( WorksheetShape shape )
		{
			uint value;
			// Base flags plus 0x8. An ordinary shape gets 0x80008, and a connector gets 0x180018.
			value = GetDefaultLineStyleNoLineDrawDash( shape ) | 0x8u;

            // Color and opacity entries are added before the boolean flags entry.
            shape.PopulateColorProperties(this._colorInfo, PropertyType.LineStyleColor, PropertyType.LineStyleOpacity);

			shape.DrawingProperties1.Add( new PropertyTableBase.PropertyValue( PropertyType.LineStyleBooleanProperties, value ) );
		}

		/// <summary>
		/// Gets or sets the color used to fill the outline.
		/// </summary>
		[System.Obsolete("Color has been deprecated. Use ColorInfo instead. Additionally, ShapeOutlineSolid is now immutable, so setting the Color will cause an InvalidOperationException.", false)]
        [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
        public Color Color
		{
            get { return Utilities.ToNative(this._colorInfo.GetResolvedColor(null)); }
            set 
            {
                // Every set throws because the outline is immutable. The Obsolete attribute only
                // warns, so assigning still compiles.
                throw new System.InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShapeOutlineSolidIsImmutable"));
            }
        }

        /// <summary>
        /// Gets the additional information about the shape outline's color.
        /// </summary>
        public WorkbookColorInfo ColorInfo
        {
            get { return this._colorInfo; }
        }
	}
}
