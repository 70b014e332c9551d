/*
 * Finds word, character-cluster and caret-stop boundaries in a string for text editing. Each
 * method first handles null or empty input and usually starts from a StringHelper result. When
 * Script.IsSupported, it runs Uniscribe analysis over the whole string on the default graphics
 * device context to get one LogicalAttribute per position. It then walks the WordStop or CharStop
 * flags outward to widen the range to whole words or clusters. GetBackSpaceDeleteLength combines
 * IsCombiningChar and PickUpCharStop to size a backspace.
 */
using System;
using System.Globalization;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

namespace GrapeCity.Win.Views.Documents
{
    static class TextHelper
    {
        /// <summary>
        /// Picks up the word at the specified index.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="index">The index.</param>
        /// <param name="wordStart">The word start.</param>
        /// <param name="wordLength">Length of the word.</param>
        public static void PickUpWord( string str, int index, out int wordStart, out int wordLength )
        {
            // Null or empty input yields an empty range at 0 without any analysis.
            if( string.IsNullOrEmpty( str ) )
            {
                wordLength = 0;
                wordStart = 0;
                return;
            }

            // StringHelper gives the initial range, and the rest of the method only widens it
            // using word stops; every early return below keeps this result.
            StringHelper.PickUpWord( str, index, out wordStart, out wordLength );

            // Strings longer than 40960 characters skip script analysis and keep the StringHelper
            // range.
            if( str.Length > 40960 )
            {
                return;
            }

#pragma warning disable 618
            OSInfo osInfo = OSInfo.Current;
            // Analysis is skipped when scripts are unsupported, OS information is unavailable, or
            // the OS is XPSP2 or earlier in OSName order.
            if( !Script.IsSupported || !osInfo.IsAvailable || osInfo.Name <= OSName.XPSP2 )
            {
                return;
            }
#pragma warning restore 618

            LogicalAttribute[] logicalAttribute;
            TextContext context = new TextContext();
            // logicalCount bounds the scans below and is lowered to the attribute count when
            // needed, so indexes into logicalAttribute stay inside the array.
            int logicalCount = str.Length;

            // 32-bit processes, or VistaSP1 and later, go through Text.Analyse; otherwise
            // ScriptStringAnalyse is called directly and writes its handle into
            // context.TextAnalysis, where GetLogicalAttributes reads it.
            if(
                IntPtr.Size == 4 || 
                OSInfo.Current.Name >= OSName.VistaSP1
            )
            {
                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(
                    context,
                    Graphics.Default.DeviceContext,
                    str,
                    -1,
                    TextAnalyseFlags.Fallback | TextAnalyseFlags.Break | TextAnalyseFlags.Glyphs | TextAnalyseFlags.Link );
                logicalAttribute = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes( context );
                logicalCount = logicalAttribute.Length;
            }
            else
            {
                Tab tab = new Tab();
                GrapeCity.Framework.Spread.InputMan.CellType.Platform.Usp.ScriptStringAnalyse(
                    Graphics.Default.DeviceContext.Handle,
                    str,
                    logicalCount + 1,
                    ( logicalCount * 3 >> 1 ) + 1,
                    -1,
                    TextAnalyseFlags.Fallback | TextAnalyseFlags.Break | TextAnalyseFlags.Glyphs | TextAnalyseFlags.Link,
                    0,
                    null,
                    null,
                    null,
                    ref tab,
                    null,
                    ref context.TextAnalysis );
                logicalAttribute = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes( context );
                // logicalCount only shrinks, and only when fewer attributes come back than there
                // are characters.
                if( logicalAttribute.Length < logicalCount )
                {
                    logicalCount = logicalAttribute.Length;
                }
            }

            // The context is released once the attributes are copied out, because only the array
            // is used afterwards.
            context.Dispose();

            // If the start is not a word stop, step left until a word stop, index 0, or a
            // preceding newline, tab or carriage return. Each step also grows the length so the
            // end stays put: start 3 and length 2, with a stop at 1, become start 1 and length 4.
            if( !logicalAttribute[wordStart].WordStop )
            {
                while( wordStart > 0 )
                {
                    char ch2 = str[ wordStart - 1 ];
                    if( ( ch2 == '\n' ) || ( ch2 == '\t' ) || ( ch2 == '\r' ) )
                    {
                        break;
                    }

                    wordStart--;
                    wordLength++;
                    if( logicalAttribute[ wordStart ].WordStop )
                    {
                        break;
                    }
                }
            }

            // Extend right while the next position is neither a word stop nor a line break or tab.
            // The first extra character is tested before the loop, which then repeats the same
            // tests.
            if( ( wordStart + wordLength < logicalCount ) && !logicalAttribute[ wordStart + wordLength ].WordStop )
            {
                char ch3 = str[ wordStart + wordLength ];
                if( ( ch3 == '\n' ) || ( ch3 == '\t' ) || ( ch3 == '\r' ) )
                {
                    return;
                }

                wordLength++;
                while( wordStart + wordLength < logicalCount )
                {
                    if( logicalAttribute[ wordStart + wordLength ].WordStop )
                    {
                        break;
                    }
                    ch3 = str[ wordStart + wordLength ];
                    if( ( ch3 == '\n' ) || ( ch3 == '\t' ) || ( ch3 == '\r' ) )
                    {
                        break;
                    }
                    wordLength++;
                }
            }
        }

        /// <summary>
        /// Returns true when the resulting range is non-empty; the StringHelper range is widened to
        /// whole character clusters using CharStop flags.
        /// </summary>
        public static bool PickUpCharacter(
            string str, int index, out int characterStart, out int characterLength )
        {
            if( string.IsNullOrEmpty( str ) )
            {
                characterStart = 0;
                characterLength = 0;
                return false;
            }

            bool ret = StringHelper.PickUpCharacter( str, index, out characterStart, out characterLength );

            // Without script support the StringHelper result stands.
            if( !Script.IsSupported )
            {
                return ret;
            }

            TextContext context = new TextContext();
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(
                context,
                Graphics.Default.DeviceContext,
                str,
                -1,
                TextAnalyseFlags.Fallback | TextAnalyseFlags.Break | TextAnalyseFlags.Glyphs | TextAnalyseFlags.Link );

            // If analysis produced no handle, the StringHelper range is returned without widening.
            if( context.TextAnalysis == IntPtr.Zero )
            {
                context.Dispose();
                return ( characterLength != 0 );
            }

            LogicalAttribute[] logicalAttribute = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes( context );
            context.Dispose();

            // Walk left to the nearest char stop, growing the length by one per step so the end
            // does not move.
            if( !logicalAttribute[characterStart].CharStop )
            {
                while( characterStart >= 0 )
                {
                    characterStart--;
                    characterLength++;
                    if( logicalAttribute[ characterStart ].CharStop )
                    {
                        break;
                    }
                }
            }
            // Then extend right until the next char stop or the end of the attribute array.
            if( ( ( characterStart + characterLength ) < logicalAttribute.Length ) &&
                !logicalAttribute[ characterStart + characterLength ].CharStop )
            {
                characterLength++;
                while( ( characterStart + characterLength ) < logicalAttribute.Length )
                {
                    if( logicalAttribute[ characterStart + characterLength ].CharStop )
                    {
                        break;
                    }
                    characterLength++;
                }
            }
            return ( characterLength != 0 );
        }

        /// <summary>
        /// Returns the cluster at index as a substring. A negative index is clamped to 0, and an
        /// index at or past the end returns an empty element at str.Length with false.
        /// </summary>
        public static bool PickupTextElement(
            string str, int index, out int elementStart, out int elementLength, out string textElement )
        {
            bool isSuccess = false;

            if( string.IsNullOrEmpty( str ) )
            {
                elementStart = 0;
                elementLength = 0;
                textElement = string.Empty;
                return false;
            }

            // The element starts as the one character at index; without script support that single
            // character is returned.
            elementLength = 1;
            textElement = string.Empty;

            if( index < 0 )
            {
                index = 0;
            }
            if( index >= str.Length )
            {
                index = str.Length;
                elementLength = 0;
                elementStart = index;
                return false;
            }

            elementStart = index;

            if( !Script.IsSupported )
            {
                textElement = str.Substring( elementStart, elementLength );
                return ( elementLength != 0 );
            }

            TextContext context = new TextContext();
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(
                context,
                Graphics.Default.DeviceContext,
                str,
                -1,
                TextAnalyseFlags.Fallback | TextAnalyseFlags.Break | TextAnalyseFlags.Glyphs | TextAnalyseFlags.Link );

            LogicalAttribute[] logicalAttribute = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes( context );
            context.Dispose();

            // Widening matches PickUpCharacter, but the left walk stops at 0. With a cluster
            // covering 2..4 and index 3, start moves to 2 with length 2, then the length grows to
            // 3 if position 4 is not a char stop.
            if( !logicalAttribute[elementStart].CharStop )
            {
                while( elementStart > 0 )
                {
                    elementStart--;
                    elementLength++;

                    if( logicalAttribute[ elementStart ].CharStop )
                    {
                        break;
                    }
                }
            }

            if( ( ( elementStart + elementLength ) < logicalAttribute.Length ) &&
                !logicalAttribute[ elementStart + elementLength ].CharStop )
            {
                elementLength++;
                while( ( elementStart + elementLength ) < logicalAttribute.Length )
                {
                    if( logicalAttribute[ elementStart + elementLength ].CharStop )
                    {
                        break;
                    }
                    elementLength++;
                }
            }

            // textElement covers exactly the widened range.
            textElement = str.Substring( elementStart, elementLength );
            isSuccess = elementLength != 0;

            return isSuccess;
        }

        /// <summary>
        /// Moves inputPosition onto a char stop and reports whether it changed; movePrevious picks
        /// the direction. Out-of-range positions are clamped to 0 or str.Length, returning true
        /// only when the value actually changed.
        /// </summary>
        public static bool PickUpCharStop( string str, ref int inputPosition, bool movePrevious )
        {
            if( string.IsNullOrEmpty( str ) )
            {
                if( inputPosition != 0 )
                {
                    inputPosition = 0;
                    return true;
                }
                return false;
            }
            if( inputPosition < 0 )
            {
                inputPosition = 0;
                return true;
            }
            if( inputPosition >= str.Length )
            {
                bool isSuccess0 = ( inputPosition != ( str.Length ) );
                inputPosition = str.Length;
                return isSuccess0;
            }

            // Without script support an in-range position is left as is and false is returned.
            if( !Script.IsSupported )
            {
                return false;
            }

            TextContext context = new TextContext();
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(
                context,
                Graphics.Default.DeviceContext,
                str,
                -1,
                TextAnalyseFlags.Fallback | TextAnalyseFlags.Break | TextAnalyseFlags.Glyphs | TextAnalyseFlags.Link );

            LogicalAttribute[] logicalAttribute = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes( context );
            context.Dispose();

            bool isSuccess = false;

            // A position already on a char stop is left alone and false is returned.
            if( !logicalAttribute[inputPosition].CharStop )
            {
                // Moving back steps left to a char stop or 0. With stops at 0 and 3, position 2
                // ends at 0.
                if( movePrevious )
                {
                    while( inputPosition > 0 )
                    {
                        inputPosition--;
                        isSuccess = true;
                        if( logicalAttribute[ inputPosition ].CharStop )
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Moving forward returns true once the start is not a stop, and can end at
                    // logicalAttribute.Length if no later stop exists.
                    isSuccess = true;
                    while( inputPosition < logicalAttribute.Length )
                    {
                        if( logicalAttribute[ inputPosition ].CharStop )
                        {
                            break;
                        }
                        inputPosition++;
                    }
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// True for the three Unicode mark categories: nonspacing, spacing combining and enclosing
        /// marks.
        /// </summary>
        public static bool IsCombiningChar( char ch )
        {
            UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory( ch );

            return cat == UnicodeCategory.NonSpacingMark ||
                cat == UnicodeCategory.SpacingCombiningMark ||
                cat == UnicodeCategory.EnclosingMark;

        }

        /// <summary>
        /// Returns how many characters a backspace at caretPosition removes: 0 at the start, and 1
        /// when the previous character is a combining mark, so marks go one at a time. Otherwise it
        /// removes the whole cluster ending before the caret.
        /// </summary>
        public static int GetBackSpaceDeleteLength( string str, int caretPosition )
        {
            if( caretPosition == 0 )
            {
                return 0;
            }

            if( IsCombiningChar( str[ caretPosition - 1 ] ) )
            {
                return 1;
            }

            // The search starts at the character before the caret and moves back to its char stop.
            // Caret 5 with a cluster starting at 3 gives 5 - 3 = 2; if position 4 is itself a
            // stop, the result is 1.
            int startIndex = caretPosition;
            startIndex--;
            PickUpCharStop( str, ref startIndex, true );
            return caretPosition - startIndex;
        }
    }
}
