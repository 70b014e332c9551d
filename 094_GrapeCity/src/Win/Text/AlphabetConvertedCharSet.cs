/*
 * Represents one alphabetic character together with its case and width variants, so that
 * characters differing only in case or width share one Key. The nested enumerator holds no list;
 * it steps through a fixed sequence of stages and computes each variant from the owner's seed on
 * demand in Current.
 */
using System;
using System.Globalization;
using GrapeCity.Framework.Spread.InputMan.CellType;

namespace GrapeCity.Win.Text
{
    internal class AlphabetConvertedCharSet : ConvertedCharSet
    {
        private class AlphabetConvertedCharSetEnumerator : IConvertedCharSetEnumerator
        {
            /// <summary>
            /// MoveNext advances by adding one to the stage value, so the three stages between
            /// Start and End are yielded in declaration order.
            /// </summary>
            private enum Steps
            {
                Start,
                LowerUpper,
                HalfFull,
                LowerUpperThenHalfFull,
                End,
            }
            private AlphabetConvertedCharSet _owner;
            private Steps _step;
            public AlphabetConvertedCharSetEnumerator(AlphabetConvertedCharSet owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }
                this._owner = owner;
            }
            /// <summary>
            /// Returns null before the first MoveNext and after the end. The three stages give, in
            /// turn, the case-flipped seed, the width-flipped seed, and the seed flipped first in
            /// case and then in width; each read builds a new one-character array.
            /// </summary>
            public Char[] Current
            {
                get
                {
                    switch (this._step)
                    {
                        case Steps.Start:
                        case Steps.End:
                            return null;
                        case Steps.LowerUpper:
                            return new char[]{(CharHelper.IsLower(this._owner._seed)) ?
                                               Char.ToUpper(this._owner._seed, CultureInfo.InvariantCulture) :
                                               Char.ToLower(this._owner._seed, CultureInfo.InvariantCulture)};
                        case Steps.HalfFull:
                            return new char[]{(CharHelper.IsFullWidth(this._owner._seed)) ?
                                        CharHelper.ToHalfWidth(this._owner._seed) :
                                        CharHelper.ToFullWidth(this._owner._seed)};
                        case Steps.LowerUpperThenHalfFull:
                            char c = (CharHelper.IsLower(this._owner._seed)) ?
                                     Char.ToUpper(this._owner._seed, CultureInfo.InvariantCulture) :
                                     Char.ToLower(this._owner._seed, CultureInfo.InvariantCulture);
                            return new char[]{(CharHelper.IsFullWidth(c)) ?
                                       CharHelper.ToHalfWidth(c) :
                                       CharHelper.ToFullWidth(c)};
                        default:
                            return null;
                    }
                }
            }
            public void Reset()
            {
                this._step = Steps.Start;
            }
            /// <summary>
            /// Moves one stage forward and clamps at End, so calls after the last stage keep
            /// returning false instead of walking past the enum; a new enumerator starts at the
            /// default Start value, so three calls return true after construction or Reset.
            /// </summary>
            public bool MoveNext()
            {
                this._step = (Steps)(this._step + 1);
                if (this._step >= Steps.End)
                {
                    this._step = Steps.End;
                    return false;
                }
                return true;
            }
        }

        private char _seed;
        /// <summary>
        /// Rejects any character CharHelper does not treat as alphabetic, so the enumerator's case
        /// conversions always work on a letter.
        /// </summary>
        public AlphabetConvertedCharSet(char alphabetCharacter)
        {
            if (!CharHelper.IsAlphabet(alphabetCharacter))
            {
                throw new ArgumentException(SR.GetString("AlphabetConvertedCharSetEnumerator.AlphabetConvertedCharSet"));
            }
            this._seed = alphabetCharacter;
        }
        public override char[] Seed
        {
            get
            {
                return new char[] { this._seed };
            }
        }
        /// <summary>
        /// Normalizes to upper case and then to full width, so the same letter in either case or
        /// either width yields one Key, which is what ConvertedCharSet equality compares.
        /// </summary>
        public override char Key
        {
            get
            {
                char c = (CharHelper.IsLower(this._seed)) ?
                          Char.ToUpper(this._seed, CultureInfo.InvariantCulture) :
                          this._seed;
                if (!CharHelper.IsFullWidth(c))
                {
                    return CharHelper.ToFullWidth(c);
                }
                else
                {
                    return c;
                }
            }
        }
        public override IConvertedCharSetEnumerator GetEnumerator()
        {
            return new AlphabetConvertedCharSetEnumerator(this);
        }
    }
}
