using System;
using System.Runtime.CompilerServices;
using Infragistics;
using Infragistics.Documents.Core;
using System.Text;
using Infragistics.Documents;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Imaging;
using Infragistics.Documents.OfficeOpenXml.Core;
namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Represents a drawing that is not immediately identifiable.
	/// </summary>
	/// <remarks>
	/// <p class="body">
	/// The <see cref="Worksheet.Shapes"/> collection is a heterogenous collection of shapes,
	/// which may contain drawings that the library will not recognize and represent with a specific shape class type.
	/// For example, WordArt (<see cref="WordArt"/> class) and embedded objects (<see cref="EmbeddedObjectShape"/> class) are
	/// legacy objects that the library can recognize, and will therefore deserialize into a specific shape class. However,
	/// the library does not have a class for representing other legacy shapes such as Circular Arrows, Arc or Ribbon.
	/// </p>
	/// <p class="body">
	/// When the Excel deserializer is unable to identify a legacy type for a drawing, it places an <b>UnknownShape</b> in
	/// the collection. The raw data of such a shape is kept so that it can be written again when the workbook is saved.
	/// When the library adds support for other legacy shapes that were previously unknown, it is possible that this
	/// raw data may remain in your saved file because the library was able to serialize it and you were not able to
	/// "dynamically upcast" the shape into a specific type yourself.
	/// </p>
	/// </remarks>
	public class UnknownShape : WorksheetShapeWithText, IWorksheetImage
	{
		/// <summary>
		/// Both type fields are nullable because a shape built with the parameterless or copy
		/// constructor has no recorded type until SetType is called.
		/// </summary>
		private Nullable<ShapeType> type2003;
		private Nullable<ST_ShapeType> type2007;
		private uint shapeRecordOptionFlags;
		private ExcelImage image;
		private bool isOleShape;
		private ImageFormat preferredFormat;

		#region Constructors

		/// <summary>
		/// Records the legacy type and option flags read from a shape record; the later-format type
		/// is derived here so both stay in step.
		/// </summary>
		internal UnknownShape(ShapeType type, uint shapeRecordOptionFlags)
		{
			this.type2003 = type;
			this.type2007 = WorksheetShape.ConvertShapeType(type);
			this.shapeRecordOptionFlags = shapeRecordOptionFlags;
		}

		/// <summary>
		/// Leaves both type fields null and the option flags at zero; SetType is the only shown way
		/// to fill in the types afterwards.
		/// </summary>
		internal UnknownShape()
		{
		}

		/// <summary>
		/// Copies from another shape through the base class only; the type fields, flags, image and
		/// OLE marker here are not copied.
		/// </summary>
		internal UnknownShape(WorksheetShape shape)
			: base(shape)
		{
		}

		#endregion Constructors

		#region Properties

		#region Internal Properties



		#region ExcelImage

		/// <summary>
		/// Explicit implementation, so the image is reachable only through IWorksheetImage and not
		/// from the public surface of this class.
		/// </summary>
		ExcelImage IWorksheetImage.Image
		{
			get { return this.image; }
			set { this.image = value; }
		}
		#endregion //ExcelImage



		#region PreferredFormat

		ImageFormat IWorksheetImage.PreferredFormat
		{
			get { return this.preferredFormat; }
			set { this.preferredFormat = value; }
		}
		#endregion //PreferredFormat

		#region RoundTripControlData

		internal RoundTripControlData ControlData2007
		{
			get;
			set;
		}
		#endregion //RoundTripControlData

		#region CustomGeometry2D

		/// <summary>
		/// Held as an untyped object so the geometry can be kept and written back on save without
		/// the library understanding it.
		/// </summary>
		internal object CustomGeometry2D
		{
			get;
			set;
		}
		#endregion //CustomGeometry2D

		#region IsOleShape

		internal bool IsOleShape
		{
			get { return this.isOleShape; }
			set { this.isOleShape = value; }
		}
		#endregion //IsOleShape

		#region Shape2007Data

		internal ILegacyShapeData ShapeData2007
		{
			get;
			set;
		}
		#endregion //Shape2007Data

		#region ShapeRecordOptionFlags

		internal uint ShapeRecordOptionFlags
		{
			get { return this.shapeRecordOptionFlags; }
		}
		#endregion //ShapeRecordOptionFlags

		#region Type2003

		internal override Nullable<ShapeType> Type2003
		{
			get { return this.type2003; }
		}
		#endregion // Type2003

		#region Type2007

		internal override Nullable<ST_ShapeType> Type2007
		{
			get { return this.type2007; }
		}
		#endregion // Type2007

		#endregion Internal Properties

		#endregion Properties

		#region Methods

		#region Public Methods

		#region ClearUnknownData

		/// <summary>
		/// Clears any unknown data associated with the drawing.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// The data of an unknown shape cannot be cleared, so this method always throws an
		/// <see cref="InvalidOperationException"/>.
		/// </p>
		/// </remarks>
		public override void ClearUnknownData()
		{
			// Always throws, because for an unknown shape the raw data is the whole shape and
			// clearing it would leave nothing to save.
			throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ClearUnknownShapeData"));
		}
		#endregion //ClearUnknownData

		#endregion Public Methods

		#region Internal Methods



		#region Accept
		internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument)
		{
			return visitor.VisitUnknownShape(this, argument);
		}
		#endregion //Accept

		#region CanBeAddedToShapesCollection

		internal override bool CanBeAddedToShapesCollection
		{
			get
			{
				// Always true so unrecognised drawings stay in the shapes collection and survive a
				// load and save.
				return true;
			}
		}
		#endregion //CanBeAddedToShapesCollection



		/// <summary>
		/// Deliberately empty: an unknown shape has no defaults to apply, and anything set here
		/// could overwrite the preserved data.
		/// </summary>
		internal override void InitializeDefaults()
		{

		}


		#region SetType

		/// <summary>
		/// Sets both types together; the legacy type may be null while the later-format type is
		/// always given.
		/// </summary>
		internal void SetType(Nullable<ShapeType> type2003, ST_ShapeType type2007)
		{
			this.type2003 = type2003;
			this.type2007 = type2007;
		}
		#endregion //SetType

		#endregion Internal Methods

		#endregion Methods
	}
}
