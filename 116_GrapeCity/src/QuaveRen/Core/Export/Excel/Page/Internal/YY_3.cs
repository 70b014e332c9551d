/*
 * Three records whose Write puts a fixed payload after the record id and length; no Read is
 * defined here. Two of them write fixed pairs of 16-bit values, and DoubleValueRecord writes the
 * double it was built with under whatever record id it is given.
 */
using System;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class SheetPropertiesRecord : BiffRecord
    {
        public SheetPropertiesRecord ()
            : base( GrapeCity.SharpCells.Implementation.Biff.RecordId.Country )
        {

        }

        public override void Write( SerializationManager manager, Context context )
        {
            manager.BinaryWriter.Write( this.Id );
            // The length field is 4, matching the two 16-bit values that follow.
            manager.BinaryWriter.Write( (Int16)4 );
            manager.BinaryWriter.Write( (Int16)1 );
            manager.BinaryWriter.Write( (Int16)1 );
        }
    }

    internal class PrintOptionsRecord : BiffRecord
    {
        public PrintOptionsRecord ()
            : base( GrapeCity.SharpCells.Implementation.Biff.RecordId.DefaultRowHeight )
        {

        }

        public override void Write( SerializationManager manager, Context context )
        {
            manager.BinaryWriter.Write( this.Id );
            manager.BinaryWriter.Write( (Int16)4 );
            // Both values are constants, so every instance writes the same payload.
            manager.BinaryWriter.Write( (Int16)0 );
            manager.BinaryWriter.Write( (Int16)0xFF );
        }

    }

    internal class DoubleValueRecord : BiffRecord
    {
        double value;

        public DoubleValueRecord ( GrapeCity.SharpCells.Implementation.Biff.RecordId id, double value )
            : base( id )
        {
            this.value = value;
        }

        public override void Write( SerializationManager manager, Context context )
        {
            manager.BinaryWriter.Write( this.Id );
            // The length is 8, the size of the double written next.
            manager.BinaryWriter.Write( (Int16)8 );
            manager.BinaryWriter.Write( this.value );
        }
    }
}
