/*
 * Tokenizes text into a chain of matches, driven by an ordered list of LexiconItems that each pair
 * an ID with a pattern. BuildMatch creates an empty seed match at index 0 and calls NextMatch.
 * Each match scans forward from its own end and links the new match back to itself. Text between
 * recognized tokens comes back as literal matches that carry the literals ID, with escape
 * characters removed. The Repellency and Dependency relation sets decide, from the IDs of earlier
 * matches in the chain, whether an item may match at a given point.
 */
namespace C1.Framework.Text.Lexicons
{
	using System;
	using System.Collections;
	using System.Text;

    internal class Lexicon
    {
        public const char ESCAPE = '\\';
        /// <summary>
        /// These are distinct object instances, so they can only be told apart by identity.
        /// </summary>
        public static readonly object LiteralsID = new object();
        public static readonly object AssertionID = new object();
        
        /// <summary>
        /// Outside priority items, this character stops the character after it from starting a
        /// token.
        /// </summary>
        private char _escape = '\\';
        /// <summary>
        /// Each Add increments this counter but Remove does not; literal matches record it to tell
        /// whether items were added after they were built.
        /// </summary>
        private int idx = int.MinValue;
        private IList _lexiconItems = new ArrayList();
        private object _literalsID = LiteralsID;
        // 表示一个列表，这个列表中存放着两个概念间相反的关系。
        private RelationSet _repellency = new RelationSet();
        // 依赖列表，这个列表中存放着依赖关系。
        private RelationSet _dependency = new RelationSet();

        public Lexicon()
        {
        }

        public Lexicon( char escape, object literalsID )
        {
            this._escape = escape;
            this._literalsID = literalsID;
        }

        public LexiconItem this[int index]
        {
            get { return (LexiconItem)this._lexiconItems[index]; }
            set { this._lexiconItems[index] = value; }
        }

        public int Count
        {
            get { return this._lexiconItems.Count; }
        }

        /// <summary>
        /// Items are tried in the order they were added, so an earlier item wins when several match
        /// at the same position.
        /// </summary>
        public void Add( LexiconItem item )
        {
            this.idx++;
            this._lexiconItems.Add( item );
        }

        public void Remove( LexiconItem item )
        {
            this._lexiconItems.Remove( item );
        }

        public Match BuildMatch( string text )
        {
            // The seed match has start and length 0 and is not itself successful; it only gives
            // NextMatch its starting position of 0.
            return new Match( this, text ).NextMatch();
        }

        public RelationSet Repellency
        {
            get { return this._repellency; }
        }

        public RelationSet Dependency
        {
            get { return this._dependency; }
        }

        /// <summary>
        /// The loop stops at the first unsuccessful match, which NextMatch returns once the end of
        /// the text is reached. The collection therefore holds only tokens and literal runs.
        /// </summary>
        public MatchCollection BuildMatches( string text )
        {
            ArrayList list = new ArrayList();
            Match match;
            for ( match = this.BuildMatch( text ); match.Success; match = match.NextMatch() )
            {
                list.Add( match );
            }
            return new MatchCollection( list );
        }

        public class Match
        {
            public Match( Lexicon owner, string text )
            {
                if ( owner == null )
                {
                    throw new ArgumentNullException( "Match Must have a valid owner." );
                }
                this.cut = owner;
                this._text = text;

            }

            public virtual bool Success
            {
                // 是否搜寻到指定位置的字符。
                get
                {
                    // False for the seed match, whose length is 0, and for the end marker, whose
                    // start is the text length.
                    return this._startIndex >= 0 && this._startIndex < this._text.Length && 
                    this._patternLength > 0 && !( this._startIndex + this._patternLength > this._text.Length );
                }
            }

            public virtual object ID
            {
                get
                {
                    if ( !Success )
                    {
                        return null;
                    }
                    // Matches without an item are literal runs and report the owner's literals ID.
                    if ( this._item == null )
                    {
                        return this.cut._literalsID;
                    }
                    return this._item.ID;
                }
            }

            public virtual string Text
            {
                get
                {
                    if ( !Success )
                    {
                        return string.Empty;
                    }
                    string text = this._text.Substring( this._startIndex, this._patternLength );
                    // Literal runs are excluded because an EscapedMatch holds the item of the
                    // token that follows it, and that item's filter does not apply to the literal
                    // text.
                    if ( !( this is EscapedMatch ) && this._item != null && this._item.Pattern is ITextFilter )
                    {
                        text = ( this._item.Pattern as ITextFilter ).Filter( text );
                    }
                    return text;
                }
            }

            public virtual Match NextMatch()
            {
                string text = this._text;
                int startIndex = this._startIndex + this._patternLength;
                bool escaped = false;
                int i;
                int length = 0;
                LexiconItem currentItem = null;
                if ( startIndex >= text.Length )
                {
                    // This is the end marker: it starts at the text length with length 0, so
                    // Success is false and BuildMatches stops.
                    return new Match( this.cut, text ) {_startIndex = text.Length, _prevMatch = this };
                }
                
                int itemCount = this.cut.Count;
                for ( i = startIndex; i < text.Length; i++ )
                {
                    for ( int j = 0; j < itemCount; j++ )
                    {
                        LexiconItem item = this.cut[j];
                        // Priority items are tried first at each position, before the escape
                        // check, so only they can match text that begins with the escape
                        // character.
                        if ( ( item.Switches & MatchingSwitches.Priority ) != 0 )
                        {
                            int t = item.Pattern.Match( text, i );
                            if ( t > 0 && this.ValidateRelations( item.ID ) )
                            {
                                length = t;
                                currentItem = item;
                                break;
                            }
                        }
                    }
                    if ( currentItem != null )
                    {
                        break;
                    }
                    // The character after an escape is tried by no item at all and stays in the
                    // literal run. An escape as the last character raises FormatException.
                    if ( text[i] == this.cut._escape )
                    {
                        escaped = true;
                        i++;
                        if ( i == text.Length )
                        {
                            throw new FormatException( "There would have a character after escape." );
                        }
                        continue;
                    }
                    // Within each pass, the first item whose pattern returns a positive length and
                    // passes ValidateRelations is taken.
                    for ( int j = 0; j < itemCount; j++ )
                    {
                        LexiconItem item = this.cut[j];
                        if ( ( item.Switches & MatchingSwitches.Priority ) != MatchingSwitches.Priority )
                        {
                            int t = item.Pattern.Match( text, i );
                            if ( t > 0 && this.ValidateRelations( item.ID ) )
                            {
                                length = t;
                                currentItem = item;
                                break;
                            }
                        }
                    }

                    if ( currentItem != null )
                    {
                        break;
                    }
                }

                if ( i > text.Length )
                {
                    i = text.Length;
                }
                if ( currentItem != null )
                {
                    // A token found at the scan start becomes a plain match. Otherwise the skipped
                    // text becomes an EscapedMatch that remembers the found item and its length,
                    // so its own NextMatch can emit that token next. E.g. a single item "+" on
                    // "ab+c" yields literal "ab" (0,2), then "+" (2,1), then literal "c" (3,1),
                    // then the end marker.
                    if ( i == startIndex )
                    {
                        return new Match( this.cut, this._text ) { _startIndex = startIndex, _patternLength = length, _item = currentItem, _prevMatch = this };
                    }
                    else
                    {
                        return new EscapedMatch( this.cut, this._text, escaped, length ) { _startIndex = startIndex, _patternLength = i - startIndex, _item = currentItem, _prevMatch = this };
                    }
                }
                else
                {
                    // When no token is found, the literal run extends to the end of the text and
                    // has no item.
                    return new EscapedMatch( this.cut, this._text, escaped, length ) { _startIndex = startIndex, _patternLength = i - startIndex, _item = currentItem };
                }
            }
            /// <summary>
            /// Tests whether the item with this ID may match after the chain that ends at this
            /// match. Form on Repellency gives the IDs related to the item there, and finding any
            /// of them anywhere in the chain rejects the item. Each call walks back through every
            /// earlier match, so its cost grows with the length of the chain.
            /// </summary>
            private bool ValidateRelations( object item )
            {
                object[] list = this.cut.Repellency.Form( new object[] { item } );
                if ( list.Length != 0 )
                {
                    for ( Match prevMatch = this; prevMatch != null; prevMatch = prevMatch._prevMatch )
                    {
                        if ( prevMatch.ID != null && ( (IList)list ).Contains( prevMatch.ID ) )
                        {
                            return false;
                        }
                    }
                }
                // An item with dependencies is accepted only when an earlier match carries one of
                // the required IDs.
                list = this.cut.Dependency.FindReachableEnds( new object[] { item } );
                if ( list.Length != 0 )
                {
                    for ( Match prevMatch = this; prevMatch != null; prevMatch = prevMatch._prevMatch )
                    {
                        if ( prevMatch.ID != null && ( (IList)list ).Contains( prevMatch.ID ) )
                        {
                            return true;
                        }
                    }
                    return false;
                }
                return true;
            }
            
            private Lexicon cut;
            /// <summary>
            /// Together with _patternLength this gives the span of this match in _text, and
            /// NextMatch resumes at their sum.
            /// </summary>
            private int _startIndex;
            private int _patternLength;
            private LexiconItem _item;
            /// <summary>
            /// Link to the previous match; ValidateRelations follows it to see the IDs of earlier
            /// matches.
            /// </summary>
            private Match _prevMatch;
            private string _text;

            /// <summary>
            /// A literal run of text between tokens; _item and _literalsLength describe the token
            /// found right after it.
            /// </summary>
            private class EscapedMatch : Match
            {
                private int _literalsLength;
                private bool _escaped;
                private int _escapeIdx;
                
                public EscapedMatch( Lexicon owner, string text, bool escaped, int literalsLength ): base( owner, text )
                {
                    cut = owner;
                    this._escaped = escaped;
                    // A snapshot of the owner's add counter, which NextMatch compares against the
                    // current value.
                    this._escapeIdx = owner.idx;
                    this._literalsLength = literalsLength;
                }

                public override string Text
                {
                    get
                    {
                        // When the run contains no escapes, its text is returned unchanged.
                        if ( !this._escaped )
                        {
                            return base.Text;
                        }
                        if ( !this.Success )
                        {
                            return string.Empty;
                        }
                        if ( this._patternLength <= 0 )
                        {
                            return string.Empty;
                        }
                        StringBuilder builder = new StringBuilder();
                        string text = base.Text;
                        // Each escape character is dropped and the character after it is kept, so
                        // "a\+b" yields "a+b".
                        for ( int i = 0; i < text.Length; i++ )
                        {
                            if ( text[i] == this.cut._escape )
                            {
                                i++;
                            }
                            builder.Append( text[i] );
                        }
                        return builder.ToString();
                    }
                }

                /// <summary>
                /// When successful, this is the literals ID, even though _item refers to the
                /// following token.
                /// </summary>
                public override object ID
                {
                    get
                    {
                        if ( !this.Success )
                        {
                            return null;
                        }
                        return this.cut._literalsID;
                    }
                }

                public override Match NextMatch()
                {
                    if ( this._startIndex + this._patternLength >= this._text.Length )
                    {
                        return new Match( this.cut, this._text ) { _startIndex = this._text.Length, _prevMatch = this };
                    }
                    // If no items have been added since this run was built and the remembered
                    // pattern still matches at its end, the token is emitted directly with the
                    // stored length instead of rescanning.
                    if ( this._escapeIdx == this.cut.idx && this._item.Pattern.Match( this._text, this._startIndex + this._patternLength ) != 0 )
                    {
                        return new Match( this.cut, this._text ) { _startIndex = this._startIndex + this._patternLength, _patternLength = this._literalsLength, _item = this._item, _prevMatch = this };
                    }
                    return base.NextMatch();
                }
            }
            
        }

        public class MatchCollection : CollectionBase
        {
            /// <summary>
            /// A null collection is treated as empty.
            /// </summary>
            public MatchCollection( ICollection matches )
            {
                if ( matches == null )
                {
                    matches = new Match[0];
                }
                this.InnerList.AddRange( matches );
            }

            public Match this[int index]
            {
                get { return this.InnerList[index] as Match; }
            }
        }
    }
}
