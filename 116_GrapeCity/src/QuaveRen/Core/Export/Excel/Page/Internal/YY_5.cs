/*
 * Stores the page footer as one marked-up string and splits it back into left, center and right
 * parts. FooterRecord reads the string only when the record length is nonzero and decodes it with
 * a small state machine. Writing joins the three parts with section markers and writes an empty
 * record when all three are empty. ConditionIndexRecord either keeps its own condition index or
 * shares the index of the context it was built from.
 */
using System;
using GrapeCity.SharpCells.Implementation.Biff;
using System.IO;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.FontTable;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class FooterRecord : BiffRecord
    {
        public FooterRecord ()
            : base( RecordId.Footer )
        {
        }

        public override void Read ( SerializationManager manager, Context context )
        {
            BinaryReader br = manager.BinaryReader;
            SheetWorkbookContext actx = (SheetWorkbookContext)context;

            UInt16 length = br.ReadUInt16();
            // A zero length means there is no footer, and the page setup's footers are left
            // unchanged.
            if ( length != 0 )
            {

                string s = BiffCodec.ReadN2UnicodeString( br );
                string center, left, right;
                DecodeRecordData( s, out center, out left, out right );
                actx.Sheet.PageSetup.CenterFooter = center;
                actx.Sheet.PageSetup.LeftFooter = left;
                actx.Sheet.PageSetup.RightFooter = right;
            }
        }

        private void DecodeRecordData ( string s, out string center, out string left, out string right )
        {
            //&LLeft Txt&CCenter Txt&RRight Txt 
            StringReader sr = new StringReader( s );
            // c starts at a value other than -1 so the loop runs at least once; -1 from Read ends
            // it.
            int c = 32;
            char currentState = ' ';
            center = string.Empty;
            left = string.Empty;
            right = string.Empty;
            while ( c != -1 )
            {
                c = sr.Read();
                // An '&' also consumes the next character, and only C, R or L in either case
                // switch the section, so "&&" or "&X" drop both characters.
                if ( c == '&' )
                {
                    c = sr.Read();
                    switch ( c )
                    {
                        case 'C':
                        case 'c':
                            currentState = 'c';
                            break;
                        case 'R':
                        case 'r':
                            currentState = 'r';
                            break;
                        case 'L':
                        case 'l':
                            currentState = 'l';
                            break;

                    }
                }
                else if ( c != -1 )
                {
                    // Text before the first section marker is dropped because the state starts as
                    // a space; "&LA&CB" gives left "A", center "B" and an empty right.
                    switch ( currentState )
                    {
                        case 'c':
                            center += (char)c;
                            break;
                        case 'l':
                            left += (char)c;
                            break;
                        case 'r':
                            right += (char)c;
                            break;
                    }
                }
            }
        }

        public override void Write ( SerializationManager manager, Context context )
        {
            BinaryWriter bw = manager.BinaryWriter;
            PageSetup2 data = ( (SheetWorkbookContext)context ).Sheet.PageSetup;
            // With all three parts empty the string is just "&L&C&R", six characters; a part that
            // itself contains "&C" would be split differently when read back.
            string str = "&L" + data.LeftFooter + "&C" + data.CenterFooter + "&R" + data.RightFooter;
            bw.Write( this.Id );
            // The empty case writes length 0 with no string, which Read treats as no footer.
            if ( str.Length != 6 )
            {
                // The length is the string's byte count plus 3.
                bw.Write( (ushort)( BiffCodec.UnicodeCountBytes( str ) + 3 ) );
                BiffCodec.WriteN2UnicodeString( bw, str );
            }
            else
            {
                bw.Write( (ushort)0 );
            }
        }
    }

    internal class ConditionIndexRecord : ConditionalRecordBase
    {
        ConditionIndexAccessor Impl;

        public ConditionIndexRecord ( GrapeCity.SharpCells.Implementation.Biff.Context context )
            : base( context )
        {
            // When built from another ConditionIndexRecord, this record reads and writes that
            // record's index; otherwise it keeps its own, starting at 0.
            ConditionIndexRecord actx = context as ConditionIndexRecord;
            if ( actx == null )
                Impl = new OwnConditionIndexAccessor();
            else
                Impl = new ContextConditionIndexAccessor( actx );
        }

        public int ConditionIndex
        {
            get
            {
                return Impl.ConditionIndex;
            }
            set
            {
                Impl.ConditionIndex = value;
            }
        }

        abstract class ConditionIndexAccessor
        {
            public abstract int ConditionIndex
            {
                get;
                set;
            }
        }

        class OwnConditionIndexAccessor : ConditionIndexAccessor
        {
            int index;

            public override int ConditionIndex
            {
                get
                {
                    return index;
                }
                set
                {
                    index = value;
                }
            }

        }

        class ContextConditionIndexAccessor : ConditionIndexAccessor
        {
            ConditionIndexRecord ctx;

            public ContextConditionIndexAccessor ( ConditionIndexRecord ctx )
            {
                this.ctx = ctx;
            }

            public override int ConditionIndex
            {
                get
                {
                    return ctx.ConditionIndex;
                }
                set
                {
                    ctx.ConditionIndex = value;
                }
            }
        }
    }
}
