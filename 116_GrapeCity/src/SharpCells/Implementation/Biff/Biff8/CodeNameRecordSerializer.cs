/*
 * Writes and reads the code name of the workbook or of a worksheet, chosen by whether the context
 * is a WorkbookContext. Write emits the id, a zero length that the label fills afterwards, and the
 * name as an N2 Unicode string. Read skips the length and stores the string.
 */
using System.IO;
using System;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8 {
	/// <summary>
	/// Serializer for CodeName record.
	/// </summary>
	internal class CodeNameRecordSerializer : RecordSerializer {
		#region constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		public CodeNameRecordSerializer()
			: base( RecordId.CodeName )
		{
		}
		#endregion

		#region methods
		public override void Write( SerializationManager manager, Context context )
		{
			string name;

			// Any context that is not a WorkbookContext is cast to WorksheetContext.
			if ( context is WorkbookContext )
				name = ( (WorkbookContext)context ).Workbook.codeName;
			else
				name = ( (WorksheetContext)context ).Worksheet.CodeName;
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write( Id );
			Label rlabel = new Label( bw.BaseStream.Position );
			bw.Write( (UInt16)0 );

			Utility.WriteN2UnicodeString( bw, name );

			rlabel.WriteInt16( bw );
		}

		public override void Read( SerializationManager manager, Context context )
		{
			BinaryReader br = manager.BinaryReader;
			// The record length is discarded; ReadN2UnicodeString decides how many bytes to
			// consume.
			br.ReadUInt16();
			string str = Utility.ReadN2UnicodeString( br );

			if ( context is WorkbookContext ) {
				( (WorkbookContext)context ).Workbook.codeName = str;
			}
			else {
				( (WorksheetContext)context ).Worksheet.codeName = str;
			}
		}
		#endregion
	}
}
