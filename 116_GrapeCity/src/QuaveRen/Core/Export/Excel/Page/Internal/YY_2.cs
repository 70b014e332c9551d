/*
 * Serializes formulas to and from their token bytes. FormulaSerializer either copies an unparsed
 * formula's raw bytes or writes a parsed one token by token. Conditional and choose tokens are
 * laid out with 4-byte jump placeholders that are backfilled once the branch sizes are known.
 * Reading can parse tokens into a list that mirrors the same layout, and it falls back to keeping
 * raw bytes when a token has no serializer. FormulaData carries those raw bytes with their version
 * and length, and FormulaScanner picks a scanner by that version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.SharpCells.Implementation;
using System.Collections.Specialized;
using System.Collections;
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.QuaveRen.Core.Export.Excel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class FormulaData : ICloneable
    {
        public int BiffVersion;
        public int FormulaLength;
        public byte[] Data;

        public FormulaData ( int biffVersion, int formulaLength, byte[] data )
        {
            this.BiffVersion = biffVersion;
            this.FormulaLength = formulaLength;
            this.Data = data;
        }

        #region ICloneable Members

        object ICloneable.Clone ()
        {
            return this.Clone();
        }

        /// <summary>
        /// The byte array is copied element by element, so changing the clone's data leaves the
        /// original untouched.
        /// </summary>
        public FormulaData Clone ()
        {
            return new FormulaData( this.BiffVersion, this.FormulaLength, (byte[])this.Data.Clone() );
        }

        #endregion
    }

    internal class FormulaSerializer
    {
        private const char charSpace = ' ';
        private const char charEnter = '\n';

        public void Write ( SerializationManager manager, FormulaExpression formula )
        {
            if ( formula.IsParsed )
                this.WriteParsed( manager, formula );
            else
                this.WriteByte( manager, formula );
        }

        private void WriteParsed ( SerializationManager manager, FormulaExpression formula )
        {
            FormulaParseContext ctx = new FormulaParseContext();
            this.WriteToken( manager, ctx, formula.Tokens );
        }

        private void WriteByte ( SerializationManager manager, FormulaExpression formula )
        {
            // An unparsed formula is written byte for byte from its stored array, including any
            // bytes beyond FormulaLength.
            manager.BinaryWriter.Write( formula.Data.Data );
        }

        #region WriteToken
        private void WriteToken ( SerializationManager manager, FormulaParseContext ctx, IList tokens )
        {
            foreach ( FormulaToken token in tokens )
            {
                if ( token is ConditionalFormulaToken )
                    this.WriteIfCondition( manager, ctx, (ConditionalFormulaToken)token );
                else if ( token is ArrayFormulaToken )
                    this.WriteChoose( manager, ctx, (ArrayFormulaToken)token );
                else
                {
                    // Plain tokens go through the serializer registered for their id, and their
                    // whitespace attributes are written just before the token itself.
                    FormulaTokenSerializer s = manager.GetFormulaTokenSerializer( token.Id );
                    if ( s == null )
                        throw new ApplicationException( string.Format( System.Globalization.CultureInfo.InvariantCulture, ErrorMessages.GetString( "FormulaWriteError" ), token.Id.ToString(), string.Empty ) );
                    this.WriteSpace( manager, token );
                    s.Write( manager, ctx, token );
                }
            }
        }

        /// <summary>
        /// Lays out a true-jump placeholder, the true tokens, a false-jump placeholder, the false
        /// tokens with whitespace, an end placeholder, three fixed bytes, then a 0 byte.
        /// </summary>
        private void WriteIfCondition ( SerializationManager manager, FormulaParseContext ctx, ConditionalFormulaToken token )
        {
            BinaryWriter w = manager.BinaryWriter;
            long trueLenPos = WriteTokensLength( manager );
            WriteToken( manager, ctx, token.TrueTokens );
            long falseLenPos = WriteTokensLength( manager );
            // The true jump is backfilled before the false tokens are written, so its length is
            // the true tokens plus the 4-byte false placeholder.
            this.WriteTokenLength( manager, trueLenPos, FormulaAttributes.AttrType.If );
            WriteToken( manager, ctx, token.FalseTokens );
            WriteSpace( manager, token );
            long endPos = WriteTokensLength( manager );
            w.Write( new byte[] { 0x42, 3, 1 } );
            // The false jump's length covers the false tokens, their whitespace, the end
            // placeholder and the three fixed bytes.
            WriteTokenLength( manager, falseLenPos, FormulaAttributes.AttrType.Goto );
            // The end jump's length comes out as 3, covering only the three bytes written after
            // its placeholder.
            WriteTokenLength( manager, endPos, FormulaAttributes.AttrType.Goto );

            w.Write( (byte)0 );
        }

        /// <summary>
        /// 先填充四个字节
        /// </summary>
        private long WriteTokensLength ( SerializationManager manager )
        {
            long trueLenPos = manager.BinaryWriter.BaseStream.Position;
            manager.BinaryWriter.Write( new byte[] { 0, 0, 0, 0 } );
            return trueLenPos;
        }

        private void WriteTokenLength ( SerializationManager manager, long pos, FormulaAttributes.AttrType type )
        {
            BinaryWriter w = manager.BinaryWriter;
            // The length counts the bytes after the 4-byte placeholder; a placeholder at 100 with
            // the stream at 120 gives 16.
            long len = manager.BinaryWriter.BaseStream.Position - pos - 4;

            w.BaseStream.Seek( pos, SeekOrigin.Begin );
            w.Write( (byte)0x19 );
            w.Write( (byte)type );
            w.Write( (ushort)len );
            // Writing always resumes at the end of the stream, so every placeholder passed in must
            // lie before the current end.
            w.BaseStream.Seek( 0, SeekOrigin.End );
        }

        private void WriteChoose ( SerializationManager manager, FormulaParseContext ctx, ArrayFormulaToken token )
        {
            BinaryWriter w = manager.BinaryWriter;
            w.Write( (byte)0x19 );
            w.Write( (byte)FormulaAttributes.AttrType.Choose );
            w.Write( (ushort)token.TokensArrays.Count );
            //需要记录的位置有：TokenArray的地址和整个Choose的尾地址
            long allPos = w.BaseStream.Position;
            long[] poses = new long[token.TokensArrays.Count + 1];
            long[] tailPoss = new long[token.TokensArrays.Count];
            // The table reserves 2 bytes per branch plus one more entry for the tail offset; with
            // 2 branches it reserves 6 bytes, so the first branch starts at offset 6.
            w.Write( new byte[2 * poses.Length] );

            for ( int i = 0; i < token.TokensArrays.Count; i++ )
            {

                //记录
                poses[i] = w.BaseStream.Position - allPos;

                // Each branch's offset is taken before its tokens are written, and a 4-byte goto
                // placeholder is reserved after them; only the last branch also carries the choose
                // token's whitespace.
                WriteToken( manager, ctx, (IList)token.TokensArrays[i] );
                if ( i == token.TokensArrays.Count - 1 )
                    WriteSpace( manager, token );

                //写占位
                tailPoss[i] = WriteTokensLength( manager );
            }
            //写入开始地址
            poses[poses.Length - 1] = w.BaseStream.Position - allPos;

            // The table's final entry points here, at the three closing bytes written next.
            w.Write( new byte[] { 0x42, (byte)poses.Length, 0x64 } );

            //开始处回填跳转地址
            WriteJumps( manager, allPos, poses );
            // Each branch's goto gets the distance from the end of its placeholder to the current
            // end, which lies after the three closing bytes, so every branch jumps past the whole
            // choose.
            WriteTokenLengths( manager, tailPoss );
            w.Write( (byte)0 );
        }

        private void WriteJumps ( SerializationManager manager, long allPos, long[] poses )
        {
            BinaryWriter w = manager.BinaryWriter;
            w.BaseStream.Seek( allPos, SeekOrigin.Begin );
            for ( int i = 0; i < poses.Length; i++ )
            {
                // Each offset is written as a 16-bit unsigned value.
                w.Write( (ushort)poses[i] );
            }
            w.BaseStream.Seek( 0, SeekOrigin.End );
        }

        private void WriteTokenLengths ( SerializationManager manager, long[] poses )
        {
            BinaryWriter w = manager.BinaryWriter;
            long endPos = w.BaseStream.Position;
            for ( int i = 0; i < poses.Length; i++ )
            {
                long len = endPos - poses[i] - 4;
                w.BaseStream.Seek( poses[i], SeekOrigin.Begin );
                w.Write( (byte)0x19 );//ptgAtr
                w.Write( (byte)FormulaAttributes.AttrType.Goto );
                w.Write( (ushort)len );
            }

            w.BaseStream.Seek( 0, SeekOrigin.End );
        }
        #endregion WriteToken

        #region Read Formula

        public FormulaExpression Read ( SerializationManager manager, WorkbookData workbook, int formulaSize, int fullSize, bool parsedState )
        {
            BinaryReader r = manager.BinaryReader;
            // start marks where the formula begins, so the raw fallback reads from the same point.
            long start = r.BaseStream.Position;
            if ( parsedState )
            {
                try
                {
                    FormulaParseContext ctx = new FormulaParseContext();
                    ctx.Start = r.BaseStream.Position;
                    // Tokens are parsed only up to formulaSize bytes from the start; on success
                    // the stream stops where the tokens end, not at start plus fullSize.
                    ctx.LastPostDataPosition = ctx.Start + formulaSize;
                    ctx.FormulaSize = formulaSize;
                    ctx.Workbook = workbook;
                    FormulaExpression formula = new FormulaExpression( this.ReadFormula( manager, ctx, ctx.Start + formulaSize ), workbook );
                    return formula;
                }
                catch ( ApplicationException )
                {
                    //Add this to skip parsing error when reading xls file.
                    r.BaseStream.Seek( start, SeekOrigin.Begin );
                }
            }
            // After a failed parse the stream is moved back to the start, so these bytes are the
            // formula's own bytes.
            byte[] data = r.ReadBytes( fullSize );
            // The raw bytes keep the manager's BIFF version, and FormulaScanner later accepts them
            // only when that version is 8.
            return new FormulaExpression( new FormulaData( manager.BiffVersion, formulaSize, data ), workbook );
        }

        private ArrayList ReadFormula ( SerializationManager manager, FormulaParseContext ctx, long endPosition )
        {
            ArrayList sts = new ArrayList();
            BinaryReader r = manager.BinaryReader;

            // Tokens are read until endPosition is reached or a serializer returns null.
            while ( r.BaseStream.Position < endPosition )
            {
                FormulaToken st = this.ReadToken( manager, ctx );
                if ( st == null )
                    break;
                // Space tokens are not added to the list; ReadSpaceTokens drains the context's
                // space stack into the next non-space token. Conditional and choose tokens read
                // their nested bodies first, so they are already filled when added.
                if ( st is SpaceFormulaToken )
                    continue;
                else if ( st is ConditionalFormulaToken )
                    this.ReadIfCondition( manager, ctx, (ConditionalFormulaToken)st );
                else if ( st is ArrayFormulaToken )
                    this.ReadChoose( manager, ctx, (ArrayFormulaToken)st );
                this.ReadSpaceTokens( ctx, st );
                sts.Add( st );
            }

            return sts;
        }

        private void ReadChoose ( SerializationManager manager, FormulaParseContext ctx, ArrayFormulaToken st )
        {
            // Positions has one more entry than there are branches; each branch is read from its
            // position up to 4 bytes before the next one, which leaves out its trailing goto. The
            // entries are used as absolute stream positions here.
            for ( int i = 0; i < st.Positions.Length - 1; i++ )
            {
                manager.BinaryReader.BaseStream.Seek( st.Positions[i], SeekOrigin.Begin );
                st.TokensArrays.Add( this.ReadFormula( manager, ctx, st.Positions[i + 1] - 4 ) );
            }

            manager.BinaryReader.BaseStream.Seek( st.Positions[st.Positions.Length - 1], SeekOrigin.Begin );
            // Skips the three closing bytes and the trailing 0 byte that WriteChoose emits.
            manager.BinaryReader.ReadBytes( 3 );
            manager.BinaryReader.ReadByte();
        }

        private void ReadIfCondition ( SerializationManager manager, FormulaParseContext ctx, ConditionalFormulaToken st )
        {
            st.TrueTokens = this.ReadFormula( manager, ctx, st.FalsePosition - 4 );//not to read falseJmp token
            long endPos = this.ReadJmpString( manager );
            // After the false jump, endPos points past the three closing bytes, so subtracting 7
            // stops the false branch before the 4-byte end jump and those 3 bytes.
            st.FalseTokens = this.ReadFormula( manager, ctx, endPos - 7 );//ptgMissArg ptgATTRTamsumUuIf ptgAttr.Goto ptgAttr.Goto ptgEof
            // The end jump is read and discarded, then the three closing bytes and the trailing 0
            // byte are skipped.
            ReadJmpString( manager );
            manager.BinaryReader.ReadBytes( 3 );
            manager.BinaryReader.ReadByte();
        }

        /// <summary>
        /// Read [0x19,00001000,Len,...]
        /// </summary>
        /// <returns>End position</returns>
        private static long ReadJmpString ( SerializationManager manager )
        {
            BinaryReader r = manager.BinaryReader;
            r.ReadByte();//charActionAttr
            r.ReadByte();//ptgAttr.Goto
            // The length is read before Position is taken, so the result counts from just after
            // the 4-byte jump.
            return r.ReadUInt16() + r.BaseStream.Position;

        }

        private FormulaToken ReadToken ( SerializationManager manager, FormulaParseContext ctx )
        {
            FormulaTokenId id = (FormulaTokenId)manager.BinaryReader.ReadByte();
            FormulaTokenSerializer serializer = manager.GetFormulaTokenSerializer( id );
            // This ApplicationException is the one Read catches to fall back to raw bytes when
            // parsing.
            if ( serializer == null )
                throw new ApplicationException( string.Format( System.Globalization.CultureInfo.InvariantCulture, ErrorMessages.GetString( "FormulaReadError" ), id.ToString(), "Can't find record serializer for this token." ) );
            return serializer.Read( manager, ctx, id );
        }

        private void ReadSpaceTokens ( FormulaParseContext ctx, FormulaToken token )
        {
            // Spaces are popped from a stack, so they are attached in the reverse of the order
            // they were pushed.
            while ( ctx.SpaceTokensStack.Count > 0 )
            {
                SpaceFormulaToken space = (SpaceFormulaToken)ctx.SpaceTokensStack.Pop();
                this.ExpendSpaceString( space, token.PreWhitespaces, token.PostWhitespaces );
            }
        }

        private void ExpendSpaceString ( SpaceFormulaToken token, StringCollection strPre, StringCollection strPost )
        {
            // Post types go to the post list and every other known type goes to the pre list, each
            // as SpaceCount copies of a space or a newline; PreEnter with a count of 2 adds two
            // newlines.
            switch ( token.Space )
            {
                case SpaceFormulaToken.SpaceType.PostEnter:
                    strPost.Add( new string( charEnter, token.SpaceCount ) );
                    break;
                case SpaceFormulaToken.SpaceType.PostSpace:
                    strPost.Add( new string( charSpace, token.SpaceCount ) );
                    break;
                case SpaceFormulaToken.SpaceType.PreEnter:
                    strPre.Add( new string( charEnter, token.SpaceCount ) );
                    break;
                case SpaceFormulaToken.SpaceType.PreSpace:
                    strPre.Add( new string( charSpace, token.SpaceCount ) );
                    break;
                case SpaceFormulaToken.SpaceType.PreFormulaSpace:
                    strPre.Add( new string( charSpace, token.SpaceCount ) );
                    break;
                case SpaceFormulaToken.SpaceType.Space:
                    strPre.Add( new string( charSpace, token.SpaceCount ) );
                    break;
                case SpaceFormulaToken.SpaceType.Enter:
                    strPre.Add( new string( charEnter, token.SpaceCount ) );
                    break;
                default:
                    throw new ApplicationException( string.Format( CultureInfo.InvariantCulture, ErrorMessages.GetString( "InternalError" ), 105, "Space type = " + token.Space.ToString() ) );
            }
        }

        private void WriteSpace ( SerializationManager manager, FormulaToken token )
        {
            BinaryWriter w = manager.BinaryWriter;
            // Only PreString's length is written, cast to a byte, and the type is always Space, so
            // the record does not show whether the string held spaces or newlines.
            if ( token.PreString.Length > 0 )
            {
                SpaceFormulaToken.SpaceType t = SpaceFormulaToken.SpaceType.Space;
                w.Write( (byte)0x19 );
                w.Write( (byte)0x40 );
                w.Write( (byte)t );
                w.Write( (byte)token.PreString.Length );
            }

            if ( token.PostString.Length > 0 )
            {
                w.Write( (byte)0x19 );
                w.Write( (byte)0x40 );
                w.Write( (byte)SpaceFormulaToken.SpaceType.PostSpace );
                w.Write( (byte)token.PostString.Length );
            }
        }
        #endregion
    }

    abstract class FormulaScanner
    {
        public int CurrentPosition;
        public FormulaData Data;

        public FormulaScanner ( FormulaData d )
        {
            this.Data = d;
            // -1 places the scanner before the first byte of the data.
            this.CurrentPosition = -1;
        }

        public static FormulaScanner GetFormulaScanner ( FormulaData d )
        {
            // Only version 8 data gets a scanner; any other version throws.
            if ( d.BiffVersion == 8 )
                return new BiffFormulaScanner( d );

            throw new ArgumentOutOfRangeException( string.Format( CultureInfo.InvariantCulture, ErrorMessages.GetString( "UnsupportedBiff" ), "formula scanner" ) );
        }

        public abstract FormulaTokenId Next ();
    }
}
