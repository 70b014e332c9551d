/*
 * Pairs an ID with the pattern that recognizes it and with matching switches, all fixed at
 * construction. Lexicon compares the ID against its relation sets and against earlier matches, and
 * it reads the Priority bit of the switches.
 */
namespace C1.Framework.Text.Lexicons
{
	using System;
	
    internal class LexiconItem
	{
        public LexiconItem( object id, IPattern pattern )
            : this( id, pattern, MatchingSwitches.None )
        {
        }

        public LexiconItem( object id, IPattern pattern, MatchingSwitches switches )
        {
            // Both the ID and the pattern are required; switches default to None.
            if ( id == null || pattern == null )
            {
                throw new ArgumentNullException();
            }

            this.id = id;
            this.pattern = pattern;
            this.switches = switches;
        }

        public object ID
        {
            get { return this.id; }
        }

        public IPattern Pattern
        {
            get { return this.pattern; }
        }

        public MatchingSwitches Switches
        {
            get { return this.switches; }
        }

        private object id;
        private IPattern pattern;
        private MatchingSwitches switches;
    }
}
