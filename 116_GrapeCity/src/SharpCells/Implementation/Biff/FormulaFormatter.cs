/*
 * Converts formulas between their token lists and the byte form used in formula records. Writing
 * sends each ordinary token to the serializer registered for its id and expands IF and CHOOSE
 * tokens into attribute jumps. The 4-byte placeholders for those jumps are written first and
 * patched by seeking back once the targets are known, and post data is appended after that;
 * unparsed formulas are copied byte for byte. Reading rebuilds the token list, recovers IF and
 * CHOOSE branches from the jump offsets, folds space attributes into the next token's whitespace,
 * and falls back to raw bytes when parsing throws. Back-patching needs a seekable stream that is
 * written at its end.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using GrapeCity.SharpCells.Implementation.Formulas;
using GrapeCity.SharpCells.Implementation.Biff.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff
{
    /// <summary>
    /// Summary description for Formatter.
    /// </summary>
    internal class FormulaFormatter
    {
        const char charSpace = ' ';
        const char charEnter = '\n';

        #region Writing
        /// <summary>
        /// Writes the tokens, then the data that array constants and MemArea tokens keep after
        /// them; returns the length of the tokens alone, the formula length of the record.
        /// </summary>
        public int Write(SerializationManager manager, Formula formula)
        {
            if (formula.IsParsed)
                return WriteParsedFormula(manager, formula);
            WriteUnparsedFormula(manager, formula);
            // The raw bytes include any post data, but only the stored token length is returned,
            // which matches what the parsed path reports.
            return formula.Data.FormulaLength;
        }

        int WriteParsedFormula(SerializationManager manager, Formula formula)
        {
			// A fresh context is made for each formula, so state set while writing one formula
			// never reaches the next.
			FormulaSerializationContext context = new FormulaSerializationContext();
            long start = manager.BinaryWriter.BaseStream.Position;
            WriteTokens(manager, context, formula.Tokens);
            int length = (int)(manager.BinaryWriter.BaseStream.Position - start);
            WritePostData(manager, formula.Tokens);
            return length;
        }

        /// <summary>
        /// Post data goes in the order of the tokens in the stream, the order reading takes it in.
        /// </summary>
        void WritePostData(SerializationManager manager, IList tokens)
        {
            // Recurses into IF branches, true then false, and into CHOOSE options in order, the
            // same walk that WriteTokens makes.
            foreach (Token token in tokens)
                if (token is IfOperatorToken)
                {
                    WritePostData(manager, ((IfOperatorToken)token).TrueTokens);
                    WritePostData(manager, ((IfOperatorToken)token).FalseTokens);
                }
                else if (token is ChooseOperatorToken)
                {
                    foreach (IList option in ((ChooseOperatorToken)token).TokensArrays)
                        WritePostData(manager, option);
                }
                else if (token is ArrayToken || token is MemAreaToken)
                    ((PostDataFormulaTokenSerializer)manager.GetFormulaTokenSerializer(token.Id)).WritePostData(manager.BinaryWriter, token);
        }
        void WriteUnparsedFormula(SerializationManager manager, Formula formula)
        {
            manager.BinaryWriter.Write(formula.Data.Data);
        }

        void WriteTokens(SerializationManager manager, FormulaSerializationContext context, IList tokens )
        {
            // IF and CHOOSE get their own layout with jump attributes; every other token is
            // preceded by its space attributes and then handed to its serializer.
            foreach(Token token in tokens)
                if (token is IfOperatorToken)
                    WriteIfToken(manager, context, (IfOperatorToken)token);
                else if (token is ChooseOperatorToken)
                    WriteChooseToken(manager, context, (ChooseOperatorToken)token);
                else
                {
                    // A token id with no registered serializer stops the write with an
                    // ApplicationException that names the id.
                    FormulaTokenSerializer ser = manager.GetFormulaTokenSerializer(token.Id);
                    if (ser != null)
                    {
                        WriteSpaces(manager, token);
                        ser.Write(manager, context, token);
                    }
                    else
                        throw new ApplicationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("FormulaWriteError"), token.Id.ToString(), String.Empty));
                }   
        }

        void WriteIfToken(SerializationManager manager, FormulaSerializationContext context, IfOperatorToken token)
        {
            BinaryWriter bw = manager.BinaryWriter;

            // Layout: If attribute, true tokens, Goto, false tokens, the operator's spaces, Goto,
            // the 3-byte return operation, then a zero byte. Each attribute stays a 4-byte
            // placeholder until its target is known.
            long goto1pos = MissAtrrPos(manager);

            WriteTokens(manager, context, token.TrueTokens);

            long goto2pos = MissAtrrPos(manager);

            // This is patched only now, so its offset spans the true tokens and the second Goto
            // placeholder and lands on the first false token.
            WriteAttrToPos(manager, goto1pos, AttrToken.AttrType.If);

            WriteTokens(manager, context, token.FalseTokens);
            
			WriteSpaces(manager, token);

            long goto3pos = MissAtrrPos(manager);
            
			//'Operation to make the "if" return value
            bw.Write(new byte[] { 0x42, 0x03, 0x01 });
            
			// Both Goto offsets end just after the 3-byte operation, before the trailing zero
			// byte; CompleteIfToken relies on this when it stops the false branch 7 bytes before
			// the first target.
			WriteAttrToPos(manager, goto2pos, AttrToken.AttrType.Goto);
            WriteAttrToPos(manager, goto3pos, AttrToken.AttrType.Goto);

            bw.Write((byte)0); //ParamenterExpression token;
        }


        /// <summary>
        /// Reserves 4 zero bytes at the current position and returns where they start, for
        /// WriteAttrToPos or WriteChooseAttrGoto to fill in later.
        /// </summary>
        long MissAtrrPos(SerializationManager manager)
        {
            long pos = manager.BinaryWriter.BaseStream.Position;
            manager.BinaryWriter.Write(new byte[4]);
            return pos;
        }

        void WriteAttrToPos(SerializationManager manager, long pos, AttrToken.AttrType attrType)
        {
            BinaryWriter bw = manager.BinaryWriter;
            // The offset is counted from the end of the 4-byte placeholder: a placeholder at 10
            // with the writer now at 25 gets 11. Values above 65535 wrap in the ushort cast.
            long copos = manager.BinaryWriter.BaseStream.Position - pos - 4;
            bw.BaseStream.Seek(pos, SeekOrigin.Begin);
            bw.Write((byte)0x19); //Attr token id;
            bw.Write((byte)attrType);
            bw.Write((ushort)copos);
            // This returns to the end of the stream rather than to the saved position, so callers
            // must be appending at the end of the stream.
            bw.BaseStream.Seek(0, SeekOrigin.End);

        }


        /// <summary>
        /// Layout: Choose attribute with the option count, a table of count + 1 offsets, each
        /// option followed by a Goto placeholder, then the 3-byte operation and a zero byte.
        /// </summary>
        void WriteChooseToken(SerializationManager manager, FormulaSerializationContext context, ChooseOperatorToken token)
        {
	     	BinaryWriter bw = manager.BinaryWriter;
            
            bw.Write((byte)0x19);
            bw.Write((byte)0x04);

            bw.Write((ushort)token.TokensArrays.Count);
            
			long choosePos = bw.BaseStream.Position;
            long[] choosePoses = new long[token.TokensArrays.Count + 1];
            long[] gotoPoses = new long[token.TokensArrays.Count];

            // The offsets depend on the options' lengths, so the table is reserved as zeros and
            // filled in later by WriteChooseAttr.
            bw.Write(new byte[choosePoses.Length*2]); //Please leave WriteChooseAttr(...) alone
            for(int i=0; i<token.TokensArrays.Count; i++)
            {
                // Offsets are relative to the start of the table. With two options of 3 and 5
                // bytes the table is 6 bytes long and the offsets are 6, 13 and 22, each later one
                // adding the previous option and its 4-byte Goto.
                choosePoses[i] = bw.BaseStream.Position - choosePos;
                WriteTokens(manager, context, (IList)(token.TokensArrays[i]));
                // Only the last option carries the operator's spaces, in the same way the IF
                // layout places them after the false branch.
                if (i == token.TokensArrays.Count - 1)
                    WriteSpaces(manager, token);
                gotoPoses[i] = MissAtrrPos(manager);
            }
            // The final entry points at the 3-byte operation that follows the last Goto.
            choosePoses[choosePoses.Length - 1] = bw.BaseStream.Position - choosePos;
            bw.Write(new byte[] { 0x42, (byte)(choosePoses.Length), 100 }); 

			WriteChooseAttr(manager, choosePos, choosePoses);
            // This runs after WriteChooseAttr has sought to the end, so every Goto jumps to just
            // past the 3-byte operation.
            WriteChooseAttrGoto(manager, gotoPoses);

			bw.Write((byte)0); //ParamenterExpression token;
		}

        void WriteChooseAttr(SerializationManager manager, long choosePos, long[] choosePositions)
        {
            BinaryWriter bw = manager.BinaryWriter;
            bw.BaseStream.Seek(choosePos, SeekOrigin.Begin);
            for(int i=0; i<choosePositions.Length; i++)
                bw.Write((ushort)choosePositions[i]);
            bw.BaseStream.Seek(0, SeekOrigin.End);
        }

        void WriteChooseAttrGoto(SerializationManager manager, long[] gotoPositions)
        {
            BinaryWriter bw = manager.BinaryWriter;
            long endPos = bw.BaseStream.Position;
            for(int i=0; i<gotoPositions.Length; i++)
            {
                long copos = endPos - gotoPositions[i] - 4;
                bw.BaseStream.Seek(gotoPositions[i], SeekOrigin.Begin);
                bw.Write((byte)0x19); //Attr token id;
                bw.Write((byte)0x08); //Attr type;
                bw.Write((ushort)copos);
            }
            bw.BaseStream.Seek(0, SeekOrigin.End);
        }

		#endregion
        #region Reading

        /// <summary>
        /// When parsedState is set, tokens are parsed up to formulaSize bytes. If that throws an
        /// ApplicationException, the stream is rewound to where the formula began before the raw
        /// read that follows.
        /// </summary>
        public Formula Read(SerializationManager manager, WorkbookData workbook, int formulaSize, int fullSize, bool parsedState)
        {
            BinaryReader br = manager.BinaryReader;
            // Kept so that a failed parse can rewind and reread the same bytes raw.
            long start = br.BaseStream.Position;
            if (parsedState)
            {
                // If next byte indicates BOOL/ERR value - it is NOT a formula.
                // It can be "gray" formula - it is BOOL/ERR value, formatted as formula.
                // In parsed state - try to read formula. If cannot read exactly formulaLength bytes - 
                // throw exception and try to read it as Unparsed - this is BOOL/ERR value.
                try
                {
                    FormulaSerializationContext context = new FormulaSerializationContext();
                    context.Start = br.BaseStream.Position;
                    // Post data begins where the tokens end, formulaSize bytes in.
                    context.LastPostDataPosition = context.Start + formulaSize;
                    context.FormulaSize = formulaSize;
                    context.Workbook = workbook;
                    return new Formula(ReadTokensTo(manager, context, context.Start + formulaSize), workbook);
                }
                catch (ApplicationException)
                    //Some formula exception.
                    // Possibly value cell with some style or something else, which is treated as fomulaCell
                {
                    br.BaseStream.Seek(start, SeekOrigin.Begin);
                }
            }

            // fullSize includes any post data, while formulaSize is kept as the token length, so
            // Write can return it unchanged.
            byte[] data = br.ReadBytes(fullSize);
            return new Formula(new FormulaData(manager.BiffVersion, formulaSize, data), workbook);
        }

        ArrayList ReadTokensTo(SerializationManager manager, FormulaSerializationContext context, long toPosition)
        {
            ArrayList toReturn = new ArrayList();
            BinaryReader br = manager.BinaryReader;
            while( br.BaseStream.Position < toPosition)
            {
                Token token = ReadToken(manager, context);

                if (token == null) //Workaround
                    break;

                // Space attribute tokens never enter the list; whatever is on
                // context.SpaceTokensStack is attached to the next real token instead.
                if (!(token is SpaceAttrToken))
                {
                    if (token is IfOperatorToken)
                        CompleteIfToken(manager, context, (IfOperatorToken)token);
                    else if (token is ChooseOperatorToken)
                        CompleteChooseToken(manager, context, (ChooseOperatorToken)token);
                    // This runs after the branches are read, so spaces still on the stack at the
                    // end of the last branch, where WriteSpaces put the operator's own spaces, go
                    // to the IF or CHOOSE token.
                    CompleteSpaces(context, token);
                    toReturn.Add(token);
                }  
            }
            return toReturn;
        }

        void CompleteChooseToken(SerializationManager manager, FormulaSerializationContext context, ChooseOperatorToken token)
        {
            // Each option runs from its entry to 4 bytes before the next entry, which leaves out
            // the Goto that ends it. With entries at 106, 113 and 122, the options are read over
            // 106 to 109 and 113 to 118.
            for(int i=0; i<token.Positions.Length - 1; i++)
            {
                manager.BinaryReader.BaseStream.Seek(token.Positions[i], SeekOrigin.Begin);
                token.TokensArrays.Add(ReadTokensTo(manager, context, token.Positions[i+1] - 4));
            }
            // The last entry points past the final Goto, at the 3-byte operation and zero byte
            // that close the CHOOSE.
            manager.BinaryReader.BaseStream.Seek(token.Positions[token.Positions.Length - 1], SeekOrigin.Begin);
            manager.BinaryReader.ReadBytes(3); //Operation to  return matched value
			manager.BinaryReader.ReadByte();
        }

        void CompleteIfToken(SerializationManager manager, FormulaSerializationContext context, IfOperatorToken token)
        {
            // The true branch stops 4 bytes short of FalsePosition, which leaves the Goto that
            // WriteIfToken puts between the branches to be read next.
            token.TrueTokens = ReadTokensTo(manager, context, token.FalsePosition - 4);

            long goto2Position = ReadGotoPos(manager);
            // The Goto target lies past the second Goto and the 3-byte operation, so the false
            // branch ends 7 bytes before it.
            token.FalseTokens = ReadTokensTo(manager, context, goto2Position - 7);

            ReadGotoPos(manager); //3'rd goto isn't used now
            manager.BinaryReader.ReadBytes(3); //Operation to extract if return value
            manager.BinaryReader.ReadByte(); //ParamenterExpression token;
        }

        static long ReadGotoPos(SerializationManager manager)
        {
            BinaryReader br = manager.BinaryReader;
            br.ReadByte(); //FormulaTokenId
            br.ReadByte(); //Attr type
            // ReadUInt16 is evaluated before Position, so the offset is added to the position
            // after the 4-byte attribute: an attribute at 30 with offset 12 yields 46.
            return br.ReadUInt16() + br.BaseStream.Position;
        }

        Token ReadToken(SerializationManager manager, FormulaSerializationContext context)
        {
            // An id with no registered serializer throws ApplicationException, which Read catches
            // so it can fall back to raw bytes.
            FormulaTokenId id = (FormulaTokenId)manager.BinaryReader.ReadByte();
            FormulaTokenSerializer ser = manager.GetFormulaTokenSerializer(id);
            if (ser == null)
                throw new ApplicationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("FormulaReadError"), id.ToString(), "Can't find record serializer for this token."));
            return ser.Read(manager, context, id);
        }

        void CompleteSpaces(FormulaSerializationContext context, Token token)
        {
            // Empties the whole stack into this token, so every space attribute read since the
            // previous real token belongs to it.
            while(context.SpaceTokensStack.Count > 0)
            {
                SpaceAttrToken st = (SpaceAttrToken)context.SpaceTokensStack.Pop();
                GetSpaceCollections(st, token.PreWhitespaces, token.PostWhitespaces);
            }
        }

        void GetSpaceCollections(SpaceAttrToken token, System.Collections.Specialized.StringCollection pre, System.Collections.Specialized.StringCollection post)
        {
            // Post types go to post; every other known type, including plain Space and Enter, goes
            // to pre, each as SpaceCount copies of a space or a newline. An unknown type throws.
            switch (token.Space)
            {
                case SpaceAttrToken.SpaceType.PostEnter:
                    post.Add(new String(charEnter, token.SpaceCount));
                    break;
                case SpaceAttrToken.SpaceType.PostSpace:
                    post.Add(new String(charSpace, token.SpaceCount));
                    break;
                case SpaceAttrToken.SpaceType.PreEnter:
                    pre.Add(new String(charEnter, token.SpaceCount));
                    break;
                case SpaceAttrToken.SpaceType.PreSpace:
                    pre.Add(new String(charSpace, token.SpaceCount));
                    break;
				case SpaceAttrToken.SpaceType.PreFormulaSpace:
                    pre.Add(new String(charSpace, token.SpaceCount));
                    break;
				case SpaceAttrToken.SpaceType.Space:
                    pre.Add(new String(charSpace, token.SpaceCount));
                    break;
				case SpaceAttrToken.SpaceType.Enter:
                    pre.Add(new String(charEnter, token.SpaceCount));
                    break;
				default:
					throw new ApplicationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 105, "Space type = " + token.Space.ToString()));
            }
        }

        void WriteSpaces(SerializationManager manager, Token token)
        {
            BinaryWriter bw = manager.BinaryWriter;
            // The pre string is written as a Space attribute and the post string as type 4, each
            // with its length in one byte, so lengths above 255 wrap.
            if (token.PreString.Length > 0)
			{
				SpaceAttrToken.SpaceType spaceType = SpaceAttrToken.SpaceType.Space;
                bw.Write((byte)0x19); //Attr token id;
                bw.Write((byte)0x40); //Space attr token id
                bw.Write((byte)spaceType); //Type;
                bw.Write((byte)token.PreString.Length); //The attr extra value;
            }
            if (token.PostString.Length > 0)
            {
                bw.Write((byte)0x19); //Attr token id;
                bw.Write((byte)0x40); //Space attr token id
                bw.Write((byte)4); //Type;
                bw.Write((byte)token.PostString.Length); //The attr extra value;
            }
        }
        #endregion
    }
}
